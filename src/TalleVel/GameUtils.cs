/*
 * Extension that merges the world bounds of every renderer found by GetComponentsInChildren on the
 * transform, or gives a zero-size box at its position when none is found.
 */
using UnityEngine;

namespace TalleVel
{
    public static class GameUtils
    {
        /// <summary>
        /// The bounds of every renderer under the transform.
        /// </summary>
        public static Bounds GetBounds(this Transform t)
        {
            Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(t.position, Vector3.zero);
            }

            // Starting from a real renderer's box keeps the transform's own position out of the
            // union.
            Bounds bounds = renderers[0].bounds;
            foreach (Renderer r in renderers)
            {
                bounds.Encapsulate(r.bounds);
            }
            return bounds;
        }
    }
}
