// Test support: a fresh engine per test, the start scene booted through the host API.
using System;
using System.IO;
using EngineHost;
using TimeTrap.Example;
using timetrap.domain;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TimeTrap.Tests
{
    public abstract class Game : IDisposable
    {
        protected Game()
        {
            Host.Reset();
            Host.Log = TextWriter.Null;
            Host.Seed = 1;
            StartScene.Register();
        }

        public void Dispose() => Host.Reset();

        /// <summary>Loads the start scene and runs frames until the app services are up.</summary>
        protected static AppController Boot()
        {
            Host.LoadScene(0);
            Host.Run(0.5f);
            return AppController.Instance;
        }

        /// <summary>A tap on an object's position (dx pixels beside it), or on the active object of that name or path.</summary>
        protected static void TapOn(GameObject go, float dx = 0) => Host.Tap(go.transform.position.x + dx, go.transform.position.y);
        protected static void Tap(string name) => TapOn(GameObject.Find(name));
    }
}
