// Stand-in for Unity's player loop: Start/Update/LateUpdate/OnGUI, coroutines, Invoke, end-of-frame destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each frame runs posted actions, Start, Update, a coroutine pass, due Invokes, LateUpdate,
    /// one OnGUI call, an end-of-frame coroutine pass and then due destroys. Unlike Unity, there is
    /// no FixedUpdate step, and OnGUI runs once per frame rather than once per GUI event.
    /// </summary>
    internal static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        private static List<(Object obj, float due)> toDestroy = new List<(Object, float)>();
        private static List<Action> posted = new List<Action>();
        internal static int loading, prefabMode;
        internal static bool inEndOfFrame;
        internal static event Action OnFrame;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        internal static void Reset()
        {
            // Everything of the last run counts as destroyed, so that stale static references compare null.
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            invokes = new List<Invocation>();
            toDestroy = new List<(Object, float)>();
            posted = new List<Action>();
            loading = prefabMode = 0;
            inEndOfFrame = false;
            OnFrame = null;
        }

        internal static void Post(Action a) => posted.Add(a);

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        // Calls a message method by name, whatever its access; an IEnumerator message runs as a coroutine.
        internal static object Call(MonoBehaviour b, string name, object arg = null, bool asCoroutine = false)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return null;
            object result;
            try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            if (asCoroutine && result is IEnumerator routine) b.StartCoroutine(routine);
            return result;
        }

        internal static void Activate(Behaviour b)
        {
            if (b.destroyed || b.go.isPrefab) return;
            if (!b.awoken)
            {
                b.awoken = true;
                // An IEnumerator Awake or OnEnable is started as a coroutine here, unlike Unity,
                // where neither can be a coroutine.
                if (b is MonoBehaviour m) Call(m, "Awake", null, true);
            }
            if (b.enabledValue && !b.onEnableCalled && b.go.activeInHierarchy && !b.destroyed)
            {
                b.onEnableCalled = true;
                if (b is MonoBehaviour m) Call(m, "OnEnable", null, true);
            }
        }

        internal static void Deactivate(Behaviour b)
        {
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            if (b is MonoBehaviour m) Call(m, "OnDisable");
        }

        // Runs Awake and OnEnable down an active hierarchy (after a scene load, an Instantiate or an activation).
        internal static void Awaken(GameObject go)
        {
            if (go.isPrefab || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && go.activeInHierarchy) Activate(b);
            foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.isPrefab || loading > 0) return;
            if (nowActive) { Awaken(go); return; }
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) { StopCoroutines(b); Deactivate(b); }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, false);
        }

        private static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines) if (c.owner == b) c.stopped = true;
        }

        internal static void ScheduleDestroy(Object obj, float t) => toDestroy.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here, unlike Unity, which
                // refuses to destroy a Transform and logs an error.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && c.gameObject.activeInHierarchy) { StopCoroutines(b); Deactivate(b); }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
            c.destroyed = true;
            invokes.RemoveAll(i => i.owner == c);
        }

        private static bool Live(Behaviour b) => !b.destroyed && b.enabledValue && b.go != null && !b.go.isPrefab && b.go.activeInHierarchy;

        private static List<MonoBehaviour> Behaviours() =>
            objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().ToList();

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (Action a in posted.ToArray()) { posted.Remove(a); a(); }

            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.awoken && !b.started) { b.started = true; Call(b, "Start", null, true); }
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.started) Call(b, "Update");

            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(false)) c.Step();
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.due) continue;
                invokes.Remove(i);
                if (!(i.owner == null)) Call(i.owner, i.method, null, true);
            }
            OnFrame?.Invoke();
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.started) Call(b, "LateUpdate");
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.started) Call(b, "OnGUI");

            inEndOfFrame = true;
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(true)) c.Step();
            inEndOfFrame = false;
            coroutines.RemoveAll(c => c.done || c.stopped || c.owner == null);

            foreach (var d in toDestroy.ToArray())
                if (Time.time >= d.due) { toDestroy.Remove(d); if (!d.obj.destroyed) DestroyNow(d.obj); }
            SceneManagement.SceneManager.AfterFrame();
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour b in Behaviours()) if (Live(b)) Call(b, message, arg);
        }
    }
}
