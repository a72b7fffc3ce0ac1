// Engine stand-in (not Unity): nothing is rendered. Cameras map world and screen points
// (orthographic); textures hold real pixels; renderers, materials, particles, sounds and UI parts
// keep the values that the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Unlike Unity, this does not check that the Camera component is enabled. Only the
        /// object's tag and active state count.
        /// </summary>
        public static Camera main
        {
            get
            {
                var o = Engine.objects.FirstOrDefault(g => g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>());
                return o == null ? null : o.GetComponent<Camera>();
            }
        }
        float PixelsPerUnit { get { return Screen.height * 0.5f / orthographicSize; } }
        /// <summary>z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width * 0.5f + (p.x - c.x) * PixelsPerUnit, Screen.height * 0.5f + (p.y - c.y) * PixelsPerUnit, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width * 0.5f) / PixelsPerUnit, c.y + (s.y - Screen.height * 0.5f) / PixelsPerUnit, c.z + s.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        /// <summary>Rows from the bottom, left to right.</summary>
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        /// <summary>
        /// This is an empty body. Unity uploads the pixel changes to the GPU here; in this stub,
        /// GetPixels already sees SetPixels without it.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object { }

    public class Material
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Color color = Color.white;
        public Texture mainTexture;
        internal Material Copy()
        {
            var m = new Material { color = color, mainTexture = mainTexture };
            foreach (var p in props) m.props[p.Key] = p.Value;
            return m;
        }
        T Get<T>(string key) { object v; return props.TryGetValue(key, out v) ? (T)v : default(T); }
        public Texture GetTexture(string name) { return Get<Texture>(name); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        /// <summary>
        /// The color field is kept apart from these named properties, so SetColor("_Color", c)
        /// leaves color unchanged. In Unity both refer to the same property.
        /// </summary>
        public void SetColor(string name, Color value) { props[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + " offset"); }
        public void SetTextureOffset(string name, Vector2 value) { props[name + " offset"] = value; }
        public Vector2 GetTextureScale(string name) { return Get<Vector2>(name + " scale"); }
        public void SetTextureScale(string name, Vector2 value) { props[name + " scale"] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = { new Material() };
        /// <summary>
        /// Unity's material getter gives the renderer its own copy on first use. This stub returns
        /// the stored material itself, shared with any other holder.
        /// </summary>
        public Material material { get { return mats[0]; } set { mats[0] = value; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
        internal override void Cloned() { mats = mats.Select(m => m == null ? null : m.Copy()).ToArray(); }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public class Mesh : Object
    {
        readonly List<int[]> submeshes = new List<int[]>();
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector2[] uv;
        public int[] triangles
        {
            get { return submeshes.SelectMany(t => t).ToArray(); }
            set { submeshes.Clear(); submeshes.Add(value); }
        }
        public int subMeshCount { get { return submeshes.Count; } }
        public int[] GetTriangles(int submesh) { return submeshes[submesh]; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last asked for with Play.</summary>
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class AudioSource : Behaviour
    {
        float level = 1;
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
        public bool isPlaying;
        /// <summary>
        /// Unity clears isPlaying when the clip ends. This flag stays true until Stop, with no clip
        /// needed.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        MinMaxCurve rate = 10;
        float randomDirection = 1;
        public float startSpeed = 5;
        public int maxParticles = 1000;
        List<Particle> particles = new List<Particle>();
        internal override void Cloned() { particles = new List<Particle>(particles); }

        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        /// <summary>New particles leave in random directions at startSpeed.</summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                var d = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                particles.Add(new Particle { velocity = (d.magnitude < 1e-3f ? Vector3.forward : d.normalized) * startSpeed });
            }
        }
        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }
        public void SetParticles(Particle[] buffer, int size) { particles = buffer.Take(size).ToList(); }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.emitting; } set { ps.emitting = value; } }
            public MinMaxCurve rateOverTime { get { return ps.rate; } set { ps.rate = value; } }
            public MinMaxCurve rate { get { return ps.rate; } set { ps.rate = value; } }
        }
        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float randomDirectionAmount { get { return ps.randomDirection; } set { ps.randomDirection = value; } }
        }
        /// <summary>A constant rate; constant and constantMax are the same value.</summary>
        public struct MinMaxCurve
        {
            public float constantMax;
            public float constant { get { return constantMax; } set { constantMax = value; } }
            public static implicit operator MinMaxCurve(float v) { return new MinMaxCurve { constantMax = v }; }
        }
        public struct Particle
        {
            public Vector3 velocity { get; set; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value); }
    }
}

namespace Boo.Lang
{
    /// <summary>Nothing here is called; the type lets "using Boo.Lang" resolve.</summary>
    internal static class Marker { }
}
