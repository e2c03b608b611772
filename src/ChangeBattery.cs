using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the battery sprite for an HP value: batterySprites[0] is empty, the last is full.
/// </summary>
public class ChangeBattery : MonoBehaviour
{
    public Image batteryImage;
    public Sprite[] batterySprites;

    public void ChangeBatteryImage(int hp)
    {
        batteryImage.sprite = batterySprites[hp];
    }
}
