// The start: gives the engine stand-in the build list and the start scene, loads scene 0, runs frames, taps once and lets the game carry on.
using System;
using System.IO;
using EngineHost;
using UnityEngine;

namespace TimeTrap.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Reset();
            Host.PrefsFile = Environment.GetEnvironmentVariable("TIMETRAP_PREFS") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
            StartScene.Register();
            Host.LoadScene(0);
            Host.Run(3f);
            Host.Tap(Screen.width / 2f, Screen.height / 2f);
            Host.Run(5f);
            Console.WriteLine("Active scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Host.SendApplicationMessage("OnApplicationQuit");
            PlayerPrefs.Save();
        }
    }
}
