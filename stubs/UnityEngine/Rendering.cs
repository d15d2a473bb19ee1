// Stand-in for the Unity engine (not Unity's code): art as plain data (sprites, textures, materials, meshes,
// lights, cameras, particles, lines), written from the callers in src. Nothing is drawn; missing art is blank.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;

        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                // A new texture comes back on each read here, unlike Unity, which returns one
                // shared 4 by 4 white texture.
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t.pixels.Length; i++)
                {
                    t.pixels[i] = Color.white;
                }
                return t;
            }
        }

        // Reads the size from a PNG's header; the picture itself is not decoded.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted, unlike Unity, which loads JPG too. The size is read
            // big-endian from the header, so bytes 16 to 19 of 0, 0, 1, 0 give a width of 256.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>
        /// Copies nothing, unlike Unity, which reads the pixels of the active render target into
        /// the texture, so the texture keeps its old pixels.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A real PNG of the pixels (RGBA, no compression).
        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, pixels);
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public class RenderTexture : Texture
    {
        public int antiAliasing = 1;

        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D(1, 1);

        public Rect rect
        {
            // Always the whole texture, unlike Unity, where a sprite can cover just part of an
            // atlas texture.
            get { return new Rect(0f, 0f, texture.width, texture.height); }
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color = Color.white;
        public Vector2 mainTextureOffset;

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Material()
        {
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public Color GetColor(string name)
        {
            object v;
            return properties.TryGetValue(name, out v) ? (Color)v : Color.black;
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return properties.TryGetValue(name, out v) ? (float)v : 0f;
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            object v;
            return properties.TryGetValue(name, out v) ? v as Texture : null;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            properties[name + "_ST"] = value;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];

        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                Bounds b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices)
                {
                    b.Encapsulate(v);
                }
                return b;
            }
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[] { new Material() };
        [NonSerialized]
        private bool instanced;

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        // The renderer's own copy of its materials, made on first use.
        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    instanced = true;
                    sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; instanced = true; }
        }

        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        // The box of the mesh, in world space.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return (filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one)).ToWorld(transform);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] positions)
        {
            this.positions = (Vector3[])positions.Clone();
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float shadowStrength = 1f;
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public RenderTexture targetTexture;
        public int cullingMask = -1;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / (local.z * tan * aspect) + 1f) * 0.5f, (local.y / (local.z * tan) + 1f) * 0.5f, local.z);
        }

        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // A perspective ray through a screen point (pixels from the bottom left).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = (2f * pos.x / Screen.width - 1f) * tan * aspect;
            float y = (2f * pos.y / Screen.height - 1f) * tan;
            Vector3 dir = transform.rotation * new Vector3(x, y, 1f);
            return new Ray(transform.position + dir.normalized * nearClipPlane, dir);
        }

        /// <summary>
        /// Renders nothing, unlike Unity, which draws the camera's view into its target texture.
        /// </summary>
        public void Render()
        {
        }
    }

    public enum ParticleSystemStopAction
    {
        None,
        Disable,
        Destroy,
        Callback
    }

    // Plays for its duration unless it loops, then runs its stop action.
    public class ParticleSystem : Behaviour
    {
        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float value)
            {
                return new MinMaxCurve { constant = value };
            }
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;

            public static implicit operator MinMaxGradient(Gradient gradient)
            {
                return new MinMaxGradient { gradient = gradient };
            }
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public bool loop
            {
                get { return system.looping; }
                set { system.looping = value; }
            }

            public ParticleSystemStopAction stopAction
            {
                get { return system.onStop; }
                set { system.onStop = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return system.speed; }
                set { system.speed = value; }
            }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public MinMaxCurve rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }

            public float rateOverTimeMultiplier
            {
                get { return system.rate.constant; }
                set { system.rate.constant = value; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;

            public MinMaxGradient color
            {
                get { return system.lifetimeColor; }
                set { system.lifetimeColor = value; }
            }
        }

        public float duration = 5f;
        public bool looping;
        public bool playOnAwake = true;
        public ParticleSystemStopAction onStop;
        public MinMaxCurve speed = 5f;
        public MinMaxCurve rate = 10f;
        public MinMaxGradient lifetimeColor = new MinMaxGradient { gradient = new Gradient() };
        private bool playing;
        private float time;

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public ColorOverLifetimeModule colorOverLifetime
        {
            get { return new ColorOverLifetimeModule { system = this }; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            playing = true;
            time = 0f;
            // Only children that carry a ParticleSystem pass the call on, so a system below an
            // object without one stays stopped, while Unity's Play plays every descendant system.
            foreach (Transform child in transform)
            {
                ParticleSystem sub = child.GetComponent<ParticleSystem>();
                if (sub != null)
                {
                    sub.Play();
                }
            }
        }

        public void Stop()
        {
            if (!playing)
            {
                return;
            }
            // The stop action runs at once and children keep playing, unlike Unity, which stops
            // child systems too and runs the stop action after the last particle dies.
            playing = false;
            switch (onStop)
            {
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
                case ParticleSystemStopAction.Callback:
                    Engine.SendToScripts(gameObject, "OnParticleSystemStopped");
                    break;
            }
        }

        public void Pause()
        {
            playing = false;
        }

        public void Clear()
        {
        }

        private void Update()
        {
            if (playing && !looping)
            {
                time += Time.deltaTime;
                if (time >= duration)
                {
                    Stop();
                }
            }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; }

        public static Color ambientEquatorColor { get; set; }

        public static Color ambientGroundColor { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing, unlike Unity, which draws source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
