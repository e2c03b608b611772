// Stands in for the Unity engine: rendering parts kept as plain state (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null when no shader of
        /// that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4) { name = "white" };

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Lays the textures side by side, growing this one to hold them, and returns each one's 0..1 rect.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding)
        {
            // Unlike Unity, no pixels are copied and no maximum atlas size applies; the textures
            // are set in one row and only the width and height change.
            width = Math.Max(1, textures.Sum(t => t.width) + padding * Math.Max(0, textures.Length - 1));
            height = Math.Max(1, textures.Select(t => t.height).DefaultIfEmpty(1).Max());
            Rect[] rects = new Rect[textures.Length];
            float x = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                rects[i] = new Rect(x / width, 0, (float)textures[i].width / width, (float)textures[i].height / height);
                x += textures[i].width + padding;
            }
            return rects;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int subMeshCount = 1;
        public Bounds bounds;

        public int vertexCount => vertices.Length;

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            vertices = combine.SelectMany(c => c.mesh.vertices.Select(v => useMatrices ? c.transform.MultiplyPoint(v) : v)).ToArray();
            uv = combine.SelectMany(c => c.mesh.uv).ToArray();
            subMeshCount = mergeSubMeshes ? 1 : combine.Length;
        }

        public void RecalculateBounds()
        {
            bounds = new Bounds(Vector3.zero, Vector3.zero);
            if (vertices.Length == 0)
                return;
            Vector3 min = vertices.Aggregate(Vector3.Min), max = vertices.Aggregate(Vector3.Max);
            bounds = new Bounds((min + max) / 2, max - min);
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gets and sets the shared mesh directly, unlike Unity, where reading mesh first gives the
        /// filter its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        bool ownsMaterial;

        /// <summary>A unit box placed at the transform and sized by its lossy scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        public Material sharedMaterial
        {
            get => shared;
            set { shared = value; ownsMaterial = false; }
        }

        /// <summary>Gives the renderer its own copy of its material on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    shared = shared == null ? new Material(Shader.Find("Standard")) : new Material(shared);
                    ownsMaterial = true;
                }
                return shared;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Engine.SceneComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }
}
