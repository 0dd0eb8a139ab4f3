// Stand-in for the Unity engine's renderers and effects (not Unity): nothing is drawn; each keeps what the
// scripts set (materials, line positions, widths and colours, particles, plays) so that it can be read.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public int renderQueue = 2000;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            mainTextureScale = source.mainTextureScale;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true, receiveShadows = true;
        public Material[] sharedMaterials = new Material[0];
        [System.NonSerialized] bool instanced;

        /// <summary>As in Unity, the first read gives the renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) sharedMaterials = sharedMaterials.Select(m => m == null ? new Material() : new Material(m)).ToArray();
                instanced = true;
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material() };
                return materials[0];
            }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public Vector3[] positions = { Vector3.zero, Vector3.forward };
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    /// <summary>Emit keeps each particle until its lifetime runs out.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float size, lifetime, birth;
            public Color32 color;
        }

        public float startSize = 1, startLifetime = 5, emissionRate = 10;
        public Color startColor = Color.white;
        [System.NonSerialized] public List<Particle> particles = new List<Particle>();

        /// <summary>
        /// Unity moves emitted particles by their velocity; this stub stores each one unchanged, so
        /// its position stays where it was emitted.
        /// </summary>
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            particles.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, color = color, birth = Time.time });
        }

        public int particleCount
        {
            get
            {
                particles.RemoveAll(p => Time.time - p.birth >= p.lifetime);
                return particles.Count;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public int plays;
        /// <summary>
        /// Only counts calls and plays no sound; a call with clip null still counts, where Unity
        /// would play nothing.
        /// </summary>
        public void Play() { plays++; }
    }

    public class Camera : Component { }

    public class Skybox : Component
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        public Color color = Color.white;
    }
}
