// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run; not a rebuild.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    // Assets: blank placeholders the host makes with new; nothing is drawn.
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>material and sharedMaterial are the same object here: no per-renderer copy is made.</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>mesh and sharedMesh are the same object here.</summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    // Players with no playback: each counts its Play calls (not copied by Instantiate) so a run can tell what played.
    public class Animation : Behaviour
    {
        [field: NonSerialized] public int PlayCount { get; private set; }
        /// <summary>True once played: there are no clips, so nothing ever ends.</summary>
        public bool isPlaying => PlayCount > 0;
        public bool Play() { PlayCount++; return true; }
    }

    public class ParticleSystem : Component
    {
        [field: NonSerialized] public int PlayCount { get; private set; }
        public void Play() => PlayCount++;
    }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        [field: NonSerialized] public int PlayCount { get; private set; }
        public void Play() => PlayCount++;
    }

    public class Camera : Behaviour
    {
        const float FieldOfView = 60f;

        /// <summary>The camera on the object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go != null ? go.GetComponent<Camera>() : null;
            }
        }

        /// <summary>Pixel (x, y) at depth z in front of the camera, for a 60° vertical view over the fixed Screen.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = 2f * p.z * MathF.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width - 0.5f) * w, (p.y / Screen.height - 0.5f) * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    /// <summary>A fixed portrait phone screen.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class SystemInfo
    {
        static string _id;

        /// <summary>Stable for this machine: a hash of its name.</summary>
        public static string deviceUniqueIdentifier =>
            _id ??= Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    /// <summary>Editor drawing: nothing.</summary>
    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // Android bridges: the game only reaches them on Android, which this never is.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) => throw NoAndroid();

        public T GetStatic<T>(string fieldName) => throw NoAndroid();
        public T CallStatic<T>(string methodName, params object[] args) => throw NoAndroid();
        public void CallStatic(string methodName, params object[] args) => throw NoAndroid();

        internal static Exception NoAndroid() => new NotSupportedException("Android Java bridge: there is no Android here.");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) => throw AndroidJavaObject.NoAndroid();
    }
}
