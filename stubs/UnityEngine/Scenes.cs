// Stand-in for UnityEngine.SceneManagement: the build list and each scene's objects come from the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single exists here, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<string> buildList = new List<string>();
        internal static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene active = new Scene { name = "", buildIndex = -1 };
        private static int pending = -1;
        private static AsyncOperation pendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static int sceneCountInBuildSettings => buildList.Count;
        public static Scene GetActiveScene() => active;

        internal static void Reset()
        {
            buildList = new List<string>();
            builders = new Dictionary<string, Action>();
            active = new Scene { name = "", buildIndex = -1 };
            pending = -1;
            pendingOperation = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        public static void LoadScene(int index) => Request(index);
        public static AsyncOperation LoadSceneAsync(int index) => RequestAsync(index);

        private static bool Request(int index, string name = null)
        {
            if (index < 0 || index >= buildList.Count)
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            pending = index;
            return true;
        }

        private static AsyncOperation RequestAsync(int index, string name = null)
        {
            if (!Request(index, name)) return null;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        // A requested load happens at the end of the frame it was asked in.
        internal static void AfterFrame()
        {
            if (pending < 0) return;
            int index = pending;
            AsyncOperation op = pendingOperation;
            pending = -1;
            pendingOperation = null;
            Load(index);
            if (op != null) op.Finish();
        }

        internal static void Load(int index)
        {
            Scene old = active;
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) Engine.DestroyNow(go);
            if (old.buildIndex >= 0) sceneUnloaded?.Invoke(old);
            active = new Scene { name = buildList[index], buildIndex = index };
            var created = new List<GameObject>();
            int before = Engine.objects.Count;
            Engine.loading++;
            try { if (builders.TryGetValue(active.name, out Action build)) build(); }
            finally { Engine.loading--; }
            foreach (GameObject go in Engine.objects.Skip(before).ToArray())
                if (go.transform.parent == null) Engine.Awaken(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// isDone turns true on the frame after the load runs, and that is all this stub tracks;
    /// Unity's AsyncOperation also offers progress, allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private int doneFrame = int.MaxValue;
        public bool isDone => Time.frameCount >= doneFrame;
        internal void Finish() => doneFrame = Time.frameCount + 1;
    }
}
