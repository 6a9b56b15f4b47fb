// Stand-in support for Firebase: prints what Firebase is asked; calls made from task continuations (worker threads) are printed later by the game's thread.
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Firebase
{
    internal static class FirebaseLog
    {
        private static int mainThread = -1;
        private static readonly ConcurrentQueue<string> pending = new ConcurrentQueue<string>();

        // The game starts Firebase from its own thread (a Start), which is the thread that may write the log.
        internal static void MarkMainThread() => mainThread = Thread.CurrentThread.ManagedThreadId;

        private static bool OnMainThread => mainThread == -1 || Thread.CurrentThread.ManagedThreadId == mainThread;

        internal static void Print(string message)
        {
            if (!OnMainThread) { pending.Enqueue(message + " (from a worker thread)"); return; }
            Flush();
            Debug.Log(message);
        }

        internal static void Clear()
        {
            while (pending.TryDequeue(out _)) { }
        }

        internal static void Flush()
        {
            if (!OnMainThread) return;
            while (pending.TryDequeue(out string m)) Debug.Log(m);
        }
    }
}
