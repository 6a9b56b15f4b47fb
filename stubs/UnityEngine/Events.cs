// Stand-in for UnityEngine.Events: UnityEvent and UnityAction with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Copies made here carry every listener, including ones added with AddListener, unlike Unity,
    /// where Instantiate keeps only persistent listeners. RemoveListener and RemoveAllListeners are
    /// absent.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Instantiate copies a prefab's listeners (its Inspector wiring), pointed at the copied objects.
        internal UnityEventBase Copy(Func<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in Listeners())
                copy.Add(d.Target == null || map(d.Target) == d.Target ? d : Delegate.CreateDelegate(d.GetType(), map(d.Target), d.Method));
            return copy;
        }
        internal abstract IEnumerable<Delegate> Listeners();
        internal abstract void Add(Delegate d);
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        internal override IEnumerable<Delegate> Listeners() => listeners;
        internal override void Add(Delegate d) => listeners.Add((UnityAction)d);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        internal override IEnumerable<Delegate> Listeners() => listeners;
        internal override void Add(Delegate d) => listeners.Add((UnityAction<T0>)d);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }
}
