// Stand-in for UnityEngine.MonoBehaviour, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == this && c.routine == routine) c.stopped = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.stopped = true;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + time });
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// This stub resumes on the next frame's normal step, as a plain yield does (the default case
    /// of Ready); Unity resumes it after the next FixedUpdate, and there is no physics step here.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped, done;
        private object waitingFor;
        private float waitUntil;
        private int yieldFrame, endOfFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Alive => !done && !stopped && !(owner == null) && owner.gameObject.activeInHierarchy;

        // Whether the coroutine may go on in this phase of the frame.
        internal bool Ready(bool endOfFramePhase)
        {
            if (!Alive) return false;
            switch (waitingFor)
            {
                case WaitForEndOfFrame _: return endOfFramePhase && Time.frameCount >= endOfFrame;
                case WaitForSeconds _: return !endOfFramePhase && Time.time >= waitUntil && Time.frameCount > yieldFrame;
                case CustomYieldInstruction y: return !endOfFramePhase && !y.keepWaiting;
                case AsyncOperation a: return !endOfFramePhase && a.isDone;
                case Coroutine c: return !endOfFramePhase && (c.done || c.stopped || c.owner == null || !c.owner.gameObject.activeInHierarchy);
                default: return !endOfFramePhase && Time.frameCount > yieldFrame;
            }
        }

        internal void Step()
        {
            while (true)
            {
                if (!Alive) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!Alive) { done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = y;
                yieldFrame = Time.frameCount;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                if (y is WaitForEndOfFrame) endOfFrame = Engine.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                return;
            }
        }
    }
}
