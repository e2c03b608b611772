using UnityEngine;

/// <summary>
/// Marks the child that holds a block's colliders.
/// </summary>
public class ColliderParent : MonoBehaviour
{
}
