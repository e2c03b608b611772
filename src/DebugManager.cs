using UnityEngine;

/// <summary>
/// Debugging aid: a short-lived marker of a colour at a point.
/// </summary>
public static class DebugManager
{
    public static void Spawn(Vector3 position, Color color)
    {
        GameObject marker = new GameObject("DebugMarker");
        marker.transform.position = position;
        marker.AddComponent<MeshRenderer>().material.color = color;
        Object.Destroy(marker, 1f);
    }
}
