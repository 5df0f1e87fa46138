// Stand-in for Unity's art and sound (Sprite, Material, Mesh, AudioClip, renderers, AudioSource, Animator,
// ParticleSystem): blank placeholders that keep the values the scripts set and read; nothing is drawn or played. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A placeholder image: no pixels, only a size in world units (1x1 unless the host gives one), centred on its pivot.</summary>
    public sealed class Sprite : Object
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Sprite() { name = "Sprite"; }
        /// <summary>Host: a placeholder sprite of the given size in world units.</summary>
        public Sprite(string name, float width = 1f, float height = 1f) { this.name = name; m_Size = new Vector2(width, height); }

        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Size.x, m_Size.y, 0f)); } }
    }

    public sealed class Material : Object
    {
        [SerializeField] Color m_Color = Color.white;

        public Material() { name = "Material"; }
        public Material(Material source) { name = source.name; m_Color = source.m_Color; }

        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    /// <summary>Mesh data as set; nothing is drawn.</summary>
    public sealed class Mesh : Object
    {
        [SerializeField] Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] Color[] m_Colors = new Color[0];
        [SerializeField] int[] m_Indices = new int[0];
        [SerializeField] MeshTopology m_Topology;

        public Mesh() { name = "Mesh"; }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); } }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            m_Indices = indices == null ? new int[0] : (int[])indices.Clone();
            m_Topology = topology;
        }
        public int[] GetIndices(int submesh) { return (int[])m_Indices.Clone(); }
        public MeshTopology GetTopology(int submesh) { return m_Topology; }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh mesh { get { return m_Mesh ?? (m_Mesh = new Mesh()); } set { m_Mesh = value; } }
    }

    /// <summary>
    /// Base of the renderers. bounds: the world box of a 1x1x1 local cube (a sprite renderer: its sprite's size,
    /// 1x1 without one, and no depth) under the object's transform. material is this renderer's own copy of
    /// its shared material, made on first use, which then becomes the shared one (so a clone copies its colour), as in Unity.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [NonSerialized] Material instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; instance = null; } }
        public Material material
        {
            get
            {
                if (instance == null) m_SharedMaterial = instance = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                return instance;
            }
            set { m_SharedMaterial = value; instance = value; }
        }

        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        public Bounds bounds
        {
            get
            {
                Vector3 h = LocalSize * 0.5f;
                Vector3 first = transform.TransformPoint(-h);
                var b = new Bounds(first, Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
                return b;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        internal override Vector3 LocalSize
        {
            get { Vector3 s = m_Sprite != null ? m_Sprite.bounds.size : Vector3.one; return new Vector3(s.x, s.y, 0f); }
        }
    }

    /// <summary>No particles: only the settings the scripts give it.</summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
    }

    /// <summary>A placeholder sound: no samples.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip() { name = "AudioClip"; }
        public float length { get { return 0f; } }
    }

    /// <summary>Plays nothing: isPlaying stays false. lastPlayed is the clip of the latest Play/PlayOneShot (for the host).</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [NonSerialized] AudioClip played;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get { return false; } }
        public AudioClip lastPlayed { get { return played; } }

        public void Play() { played = m_Clip; }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { played = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { played = clip; }
    }

    /// <summary>No animation: the parameters set are kept and can be read back.</summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) && b; }
    }
}
