using UnityEngine;

/// <summary>
/// Base class to all the ads.
/// </summary>
public class Ads : MonoBehaviour
{
}
