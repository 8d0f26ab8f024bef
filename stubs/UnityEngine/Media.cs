// Stand-in for UnityEngine's devices and renderer: cameras and rays, box colliders and raycasts,
// textures as pixel buffers (PNG through StbImageSharp / StbImageWriteSharp), materials, and
// game-time clips for Animator, ParticleSystem and AudioSource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float depth { get; set; }
        public int cullingMask { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged MainCamera in the active scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllSceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Only the projection, rect, depth, culling mask and pose are copied; Unity's CopyFrom
        /// also copies the other camera's layer and its remaining settings, such as the target
        /// texture.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            rect = other.rect;
            depth = other.depth;
            cullingMask = other.cullingMask;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>The renderer stand-in draws the camera image (the screen) into the target texture.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.CopyScreen();
        }

        /// <summary>Half the height the camera sees at a distance: the stand-in's lens sees as far up as it sees ahead.</summary>
        float HalfHeight(float distance) { return orthographic ? orthographicSize : distance; }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            float nx = 2f * position.x / w - 1f, ny = 2f * position.y / h - 1f;
            if (orthographic)
            {
                Vector3 origin = transform.position + transform.rotation * new Vector3(nx * orthographicSize * w / h, ny * orthographicSize, 0);
                return new Ray(origin, transform.forward);
            }
            // A half height of 1 at distance 1 gives this lens a fixed 90-degree vertical field of
            // view, whatever the camera is set to; Unity uses the camera's fieldOfView.
            float t = HalfHeight(1f);
            Vector3 dir = new Vector3(nx * t * w / h, ny * t, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Screen.width, h = Screen.height;
            float nx = 2f * position.x / w - 1f, ny = 2f * position.y / h - 1f;
            float half = HalfHeight(position.z);
            Vector3 local = new Vector3(nx * half * w / h, ny * half, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.rotation.inverse * (position - transform.position);
            float w = Screen.width, h = Screen.height;
            float half = HalfHeight(local.z);
            if (Math.Abs(half) < 1e-6f) return new Vector3(w / 2, h / 2, local.z);
            float nx = local.x / (half * w / h), ny = local.y / half;
            return new Vector3((nx + 1f) * w / 2f, (ny + 1f) * h / 2f, local.z);
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>Nearest hit of the ray on a box collider of an active object, in world space.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (RaycastHit hit in RaycastAll(ray, maxDistance))
            {
                if (hit.distance < best)
                {
                    best = hit.distance;
                    hitInfo = hit;
                }
            }
            return best < float.PositiveInfinity;
        }

        /// <summary>Every hit of the ray, in scene order.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    Transform t = box.transform;
                    Vector3 o = t.InverseTransformPoint(ray.origin);
                    Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                    // Because tNear starts at 0, a ray whose origin lies inside a box hits that
                    // box at distance 0; Unity's raycasts do not report colliders that the ray
                    // starts inside.
                    if (!Slab(o, d, box.size * -0.5f, box.size * 0.5f, out float tl)) continue;
                    Vector3 point = t.TransformPoint(o + d * tl);
                    float dist = Vector3.Distance(ray.origin, point);
                    if (dist <= maxDistance) hits.Add(new RaycastHit { collider = box, point = point, distance = dist });
                }
            }
            return hits.ToArray();
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tNear)
        {
            tNear = 0;
            float tFar = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tNear = Math.Max(tNear, t1);
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar) return false;
            }
            return true;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset { get; set; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : default(Vector4); }
    }

    public class Renderer : Component
    {
        Material materialValue;

        public Material material
        {
            // The first read makes a blank material named after the object; in Unity, the first
            // read gives a copy of the renderer's shared material.
            get { return materialValue ?? (materialValue = new Material { name = gameObject.name }); }
            set { materialValue = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum TextureFormat { RGB24 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A pixel buffer, bottom row first as in Unity; wraps around (Repeat) outside its edges.</summary>
    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
        }

        public Color GetPixel(int x, int y)
        {
            x = ((x % width) + width) % width;
            y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c;
        }

        /// <summary>
        /// Apply and Compress do nothing here, so a SetPixel shows in GetPixel and EncodeToPNG at
        /// once; in Unity, SetPixel changes reach the GPU only after Apply.
        /// </summary>
        public void Apply() { }
        public void Compress(bool highQuality) { }

        /// <summary>Copies a rectangle of the screen (the camera image the host shows) into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, ScreenPixel((int)source.x + x, (int)source.y + y));
                }
            }
        }

        internal static Color ScreenPixel(int x, int y)
        {
            Texture2D image = Engine.ScreenImage;
            if (image == null || x < 0 || y < 0 || x >= Screen.width || y >= Screen.height) return Color.black;
            return image.GetPixel(x * image.width / Screen.width, y * image.height / Screen.height);
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    data[i] = ToByte(c.r);
                    data[i + 1] = ToByte(c.g);
                    data[i + 2] = ToByte(c.b);
                    data[i + 3] = ToByte(c.a);
                }
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        static byte ToByte(float v) { return (byte)Math.Clamp((int)Math.Round(v * 255f), 0, 255); }

        /// <summary>Decodes PNG or JPG bytes into this texture; false when they are not an image.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    pixels[(height - 1 - y) * width + x] = new Color(image.Data[i] / 255f, image.Data[i + 1] / 255f, image.Data[i + 2] / 255f, image.Data[i + 3] / 255f);
                }
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Named after the camera image it was drawn from (no pixels are copied: a camera may render every frame).</summary>
        internal void CopyScreen()
        {
            name = "camera " + (Engine.ScreenImage != null ? Engine.ScreenImage.name : "blank");
        }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return stateName == name; }
    }

    /// <summary>Plays one state at a time; each clip lasts one second of game time.</summary>
    public class Animator : Behaviour
    {
        const float ClipLength = 1f;
        /// <summary>The state the controller starts in.</summary>
        public string defaultState = "";
        string state;
        float stateStart;

        public string CurrentState { get { return state ?? defaultState; } }

        public void Play(string stateName)
        {
            state = stateName;
            stateStart = Engine.Time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = CurrentState, normalizedTime = (Engine.Time - stateStart) / ClipLength };
        }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1f;
        /// <summary>Plays when its object first wakes.</summary>
        public bool playOnAwake;
        float startTime = float.NegativeInfinity;

        /// <summary>
        /// playOnAwake starts out false here, while Unity's particle systems play on awake by
        /// default.
        /// </summary>
        void Awake() { if (playOnAwake) Play(); }

        /// <summary>
        /// isPlaying turns false once duration has passed since Play; Unity's particle systems loop
        /// by default and keep playing.
        /// </summary>
        public bool isPlaying { get { return time < duration; } }

        public float time
        {
            get { return Math.Min(duration, Engine.Time - startTime); }
            set { startTime = Engine.Time - value; }
        }

        public void Play() { startTime = Engine.Time; }
        public void Stop() { startTime = float.NegativeInfinity; }
    }

    public sealed class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, because no clip length is kept; in Unity, it turns
        /// false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
