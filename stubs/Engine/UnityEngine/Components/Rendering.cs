// Stand-in for the Unity engine: cameras, lights, renderers, materials and shaders as plain property bags (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// This is never null here; Unity gives null for a shader name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; values = new Dictionary<int, object>(source.values); }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public void SetFloat(int id, float value) => values[id] = value;
        public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => values[id] = value;
        public Color GetColor(int id) => values.TryGetValue(id, out object v) && v is Color c ? c : Color.clear;
    }

    public sealed class RenderTexture : Texture { }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public float depth { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        // Projection of a world point to screen pixels (z: distance in front of the camera), the camera looking along its
        // forward with the default vertical field of view of 60 degrees.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float halfHeight = Mathf.Abs(p.z) * Mathf.Tan(30f * Mathf.Deg2Rad);
            if (halfHeight == 0f) return new Vector3(Screen.width / 2f, Screen.height / 2f, p.z);
            float x = p.x / (halfHeight * aspect), y = p.y / halfHeight;
            return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, p.z);
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
        public LightRenderMode renderMode { get; set; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        // A scene's renderer has a material: one is made on first use.
        public Material material { get => m_Material ?? (m_Material = new Material(Shader.Find("Standard"))); set => m_Material = value; }
        /// <summary>
        /// This is the same object as material here; in Unity, reading material makes a
        /// per-renderer copy of the shared one.
        /// </summary>
        public Material sharedMaterial => material;
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class CanvasRenderer : Component { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
