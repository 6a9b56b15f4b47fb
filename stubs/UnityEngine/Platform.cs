// Stand-in for Unity's platform services: Time, Input, Screen, Application, Debug, the Android bridge and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // Not static: the game declares fields of this type.
    public class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Unity's TouchPhase also has Stationary and Canceled; here a touch is only Began, Moved or
    /// Ended.
    /// </summary>
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static float scroll;
        internal static bool mouseIsPresent = true;
        internal static Touch[] touches = new Touch[0];
        internal static readonly HashSet<string> held = new HashSet<string>();
        private static HashSet<string> wasHeld = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        internal static void BeginFrame()
        {
            down = new HashSet<string>(held.Except(wasHeld));
            up = new HashSet<string>(wasHeld.Except(held));
            wasHeld = new HashSet<string>(held);
        }

        internal static void Reset()
        {
            mouse = Vector3.zero;
            scroll = 0f;
            mouseIsPresent = true;
            touches = new Touch[0];
            held.Clear();
            wasHeld.Clear();
            down.Clear();
            up.Clear();
        }

        private static string Button(string name) => name == "Fire1" ? "mouse0" : name;
        public static Vector3 mousePosition => mouse;
        public static bool mousePresent => mouseIsPresent;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// Fire1 is only the left mouse button here, and an unknown name reads false; Unity's
        /// default Fire1 also takes left Ctrl, and an undefined button throws.
        /// </summary>
        public static bool GetButton(string name) => held.Contains(Button(name));
        public static bool GetButtonDown(string name) => down.Contains(Button(name));
        public static bool GetButtonUp(string name) => up.Contains(Button(name));
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);
        public static bool GetMouseButtonUp(int button) => up.Contains("mouse" + button);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString());
        /// <summary>
        /// Any axis but Mouse ScrollWheel reads 0 here, where Unity reads Horizontal and Vertical
        /// from input and throws for an undefined axis.
        /// </summary>
        public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? scroll : 0f;
    }

    /// <summary>
    /// Unity numbers KeyCode differently (Escape is 27), so only the names carry over.
    /// </summary>
    public enum KeyCode { Escape, X, Z }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        internal static int w = 1136, h = 640;
        internal static float dpiValue = 326f;
        public static int width => w;
        public static int height => h;
        public static float dpi => dpiValue;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = w, height = h };
        public static Resolution[] resolutions => new[] { currentResolution };
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            fullScreen = fullscreen;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsEditor = 7, Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Russian, English, French, German, Italian, Japanese, Korean, Portuguese, Spanish, Ukrainian, Dutch, ChineseSimplified, Chinese, Unknown }

    public static class Application
    {
        internal static RuntimePlatform platformValue = RuntimePlatform.Android;
        internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static SystemLanguage language = SystemLanguage.English;
        internal static readonly List<string> openedUrls = new List<string>();
        internal static string dataPathValue = Path.Combine(AppContext.BaseDirectory, "Assets");

        public static RuntimePlatform platform => platformValue;
        public static NetworkReachability internetReachability => reachability;
        public static SystemLanguage systemLanguage => language;
        public static string identifier => "com.lanralio.timetrap2";
        public static string dataPath => dataPathValue;
        public static int targetFrameRate { get; set; } = -1;
        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public static class Debug
    {
        internal static TextWriter writer = Console.Out;
        /// <summary>
        /// This is a fixed false here; Unity gives true in the editor.
        /// </summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => writer?.WriteLine(message);
        public static void LogWarning(object message) => writer?.WriteLine("Warning: " + message);
        public static void LogError(object message) => writer?.WriteLine("Error: " + message);
        public static void LogException(Exception e) => writer?.WriteLine("Exception: " + e);
    }

    public class UnityException : Exception
    {
    }

    // The Android bridge of a device with no other apps installed.
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        /// <summary>
        /// No Java runs and the arguments are ignored: an AndroidJavaObject result is a new object
        /// named after the class and method, while getLaunchIntentForPackage and any other result
        /// give default, so no other app is found.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getLaunchIntentForPackage") return default(T);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + methodName) : default(T);
        }
        public void Call(string methodName, params object[] args) { }
        public T Get<T>(string fieldName) => fieldName.EndsWith("dpi") && typeof(T) == typeof(float) ? (T)(object)Screen.dpi : default(T);
        public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
