// The host API: does the engine's part for the example and the tests (scene list and builders, frames, input, screen, settings, reset). The game never calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EngineHost
{
    public static class Host
    {
        /// <summary>Seconds of game time per frame.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        public static void Reset()
        {
            Engine.Reset();
            UnityEngine.Time.Reset();
            UnityEngine.Input.Reset();
            SceneManager.Reset();
            PlayerPrefs.Open(null);
            Application.platformValue = RuntimePlatform.Android;
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.language = SystemLanguage.English;
            Application.openedUrls.Clear();
            Application.dataPathValue = Path.Combine(AppContext.BaseDirectory, "Assets");
            Screen.SetResolution(1136, 640, true);
            Screen.dpiValue = 326f;
            SdkState.Reset();
            FrameTime = 1f / 30f;
        }

        // Scenes: the build list, and what each scene holds.
        public static void SetScenes(IEnumerable<string> names) => SceneManager.buildList = names.ToList();
        public static void OnScene(string name, Action build) => SceneManager.builders[name] = build;
        /// <summary>Loads a scene at once, as the engine does at start.</summary>
        public static void LoadScene(int buildIndex) => SceneManager.Load(buildIndex);
        public static void LoadScene(string name) => SceneManager.Load(SceneManager.buildList.IndexOf(name));

        /// <summary>Creates objects as a scene holds them: Awake and OnEnable run once all are built and wired.</summary>
        public static void Build(Action build)
        {
            int before = Engine.objects.Count;
            Engine.loading++;
            try { build(); }
            finally { Engine.loading--; }
            foreach (GameObject go in Engine.objects.Skip(before).ToArray())
                if (go.transform.parent == null) Engine.Awaken(go);
        }

        /// <summary>Creates a prefab: an asset object that is never awake and lives outside the scenes.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            Engine.prefabMode++;
            try { return build(); }
            finally { Engine.prefabMode--; }
        }

        // Frames.
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) Engine.Frame(FrameTime);
        }
        public static void Run(float seconds)
        {
            float end = UnityEngine.Time.time + seconds;
            while (UnityEngine.Time.time < end - 1e-4f) Frame();
        }
        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live behaviour.</summary>
        public static void SendApplicationMessage(string message, object arg = null) => Engine.SendToAll(message, arg);

        // Input.
        public static void PointerAt(float x, float y) => UnityEngine.Input.mouse = new Vector3(x, y, 0);
        public static void Press(string button = "Fire1") => UnityEngine.Input.held.Add(button == "Fire1" ? "mouse0" : button);
        public static void Release(string button = "Fire1") => UnityEngine.Input.held.Remove(button == "Fire1" ? "mouse0" : button);
        public static void Press(KeyCode key) => UnityEngine.Input.held.Add(key.ToString());
        public static void Release(KeyCode key) => UnityEngine.Input.held.Remove(key.ToString());
        /// <summary>Presses a key for one frame, then releases it for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Press(key);
            Frame();
            Release(key);
            Frame();
        }
        /// <summary>A tap at a screen point: pointer there, Fire1 down for a frame, then up for a frame.</summary>
        public static void Tap(float x, float y)
        {
            PointerAt(x, y);
            Press();
            Frame();
            Release();
            Frame();
        }
        /// <summary>Fire1 held from one point to another over some frames, then released.</summary>
        public static void Drag(Vector2 from, Vector2 to, int steps = 10)
        {
            PointerAt(from.x, from.y);
            Press();
            Frame();
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, (float)i / steps);
                PointerAt(p.x, p.y);
                Frame();
            }
            Release();
            Frame();
        }
        public static void Touches(params Touch[] touches) => UnityEngine.Input.touches = touches;
        public static void Scroll(float amount) => UnityEngine.Input.scroll = amount;
        public static bool MousePresent { set => UnityEngine.Input.mouseIsPresent = value; }

        // Screen and settings.
        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.SetResolution(width, height, true);
            Screen.dpiValue = dpi;
        }
        public static SystemLanguage SystemLanguage { set => Application.language = value; }
        public static bool Online { set => Application.reachability = value ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        public static string DataPath { set => Application.dataPathValue = value; }
        /// <summary>The file PlayerPrefs are read from and saved to (null: memory only).</summary>
        public static string PrefsFile { get => PlayerPrefs.file; set => PlayerPrefs.Open(value); }
        public static IReadOnlyList<string> OpenedUrls => Application.openedUrls;
        public static TextWriter Log { set => UnityEngine.Debug.writer = value; }
        public static int Seed { set => UnityEngine.Random.InitState(value); }
    }
}
