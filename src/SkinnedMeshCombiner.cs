/*
 * At start, merges every child SkinnedMeshRenderer into one mesh on this object. The meshes are
 * combined in world space and their main textures are packed into one atlas. Each vertex UV is
 * remapped into its mesh's atlas rectangle, the child objects are destroyed, and a new Diffuse
 * material carries the atlas.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinnedMeshCombiner : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        SkinnedMeshRenderer[] smeshes = GetComponentsInChildren<SkinnedMeshRenderer>();
        List<CombineInstance> combineInstances = new List<CombineInstance>();
        List<Texture2D> textures = new List<Texture2D>();

        int numSubs = 0;

        foreach (SkinnedMeshRenderer smesh in smeshes)
        {
            numSubs += smesh.sharedMesh.subMeshCount;
        }

        int[] subLengths = new int[numSubs];

        for (int i = 0; i < smeshes.Length; i++)
        {
            SkinnedMeshRenderer smesh = smeshes[i];

            // A mesh without a texture gets white, so every mesh still gets an atlas rectangle at
            // the same index.
            if (smesh.material.mainTexture != null) {

                textures.Add(smesh.GetComponent<Renderer>().material.mainTexture as Texture2D);
            }
            else
            {
                textures.Add(Texture2D.whiteTexture);
            }

            CombineInstance ci = new CombineInstance();
            ci.mesh = smesh.sharedMesh;
            // Vertex count of mesh i, used later to find where each mesh's vertices start in the
            // combined array.
            subLengths[i] = ci.mesh.vertexCount;
            ci.transform = smesh.transform.localToWorldMatrix;
            combineInstances.Add(ci);

            // Destroy happens at the end of the frame, so the shared mesh can still be combined.
            Destroy(smesh.gameObject);
        }

        SkinnedMeshRenderer newRenderer = gameObject.AddComponent<SkinnedMeshRenderer>();
        newRenderer.sharedMesh = new Mesh();
        newRenderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), true, true);

        Texture2D newSkin = new Texture2D(128, 128);
        // PackTextures grows the 128x128 texture as needed and returns one 0..1 rect per texture,
        // in input order, so one per mesh.
        Rect[] rects = newSkin.PackTextures(textures.ToArray(), 0);

        Vector2[] uvs = newRenderer.sharedMesh.uv;
        Vector2[] newUVs = new Vector2[uvs.Length];

        int s = 0;
        int h = 0;

        // CombineMeshes appends vertices in input order. With meshes of 100 and 50 vertices, i
        // 0..99 use rects[0], and at i=100 h becomes 100 and s becomes 1.
        for (int i = 0; i < newUVs.Length; i++)
        {
            if (i >= (subLengths[s] + h))
            {
                h += subLengths[s];
                s++;
            }

            // Maps a 0..1 UV into the rectangle, so x 0.2 in a rect from 0.5 to 1 becomes 0.6.
            newUVs[i].x = Mathf.Lerp(rects[s].xMin, rects[s].xMax, uvs[i].x);
            newUVs[i].y = Mathf.Lerp(rects[s].yMin, rects[s].yMax, uvs[i].y);
        }

        Material newMaterial = new Material(Shader.Find("Diffuse"));
        newMaterial.mainTexture = newSkin;

        newRenderer.sharedMesh.uv = newUVs;
        newRenderer.sharedMaterial = newMaterial;
        newRenderer.sharedMesh.RecalculateBounds();
    }
}
