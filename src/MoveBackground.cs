/*
 * Scrolls each child mesh's texture sideways every physics step and eases all their colours toward
 * a shared target colour. Once the first renderer's colour equals the target, a new random target
 * is picked.
 */
using System;
using UnityEngine;

public class MoveBackground : MonoBehaviour
{

    public float speed;
    public MeshRenderer[] renderers;

    private Vector2 texTile;

    public Color newColor;
    public float colorChangeSpeed;

    // Use this for initialization
    void Start()
    {
        renderers = GetComponentsInChildren<MeshRenderer>();
        GetNewColor();
    }

    private void FixedUpdate()
    {
        foreach (var item in renderers)
        {
            texTile = item.material.mainTextureOffset;
            texTile.x += speed * Time.fixedDeltaTime;

            item.material.mainTextureOffset = texTile;
            // Each step closes a fixed fraction of the remaining gap. For example, 2 × 0.02 moves
            // the colour 4% closer per step, so it approaches the target gradually.
            item.material.color = Color.Lerp(item.material.color, newColor, colorChangeSpeed * Time.fixedDeltaTime);
        }

        if (renderers[0].material.color == newColor)
        {
            GetNewColor();
        }
    }

    public void GetNewColor()
    {
        int randomColorIndex = UnityEngine.Random.Range(0, 3);

        // Each channel starts as a random value below 1 with alpha 1. Then one channel picked at
        // random is forced to full, so every target has at least one saturated channel.
        newColor = new Color(UnityEngine.Random.Range(0.0f, 225.0f) / 255, UnityEngine.Random.Range(0.0f, 225.0f) / 255, UnityEngine.Random.Range(0.0f, 225.0f) / 255, 1);

        if (randomColorIndex == 0)
        {
            newColor.r = 1;
        }
        else if(randomColorIndex == 1)
        {
            newColor.g = 1;
        }
        else
        {
            newColor.b = 1;
        }
    }
}
