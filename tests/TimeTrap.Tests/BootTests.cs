/*
 * Boots on a fresh prefs file and checks the default preview hints, a tag value, the start-screen
 * text and that no product is owned. It then saves, resets the Host and boots again on the same
 * file to see the session count go up by one.
 */
using System.IO;
using System.Linq;
using EngineHost;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class BootTests : Game
    {
        [Fact]
        public void BootBringsUpTheAppServices()
        {
            // The file is deleted right away so the first boot finds no prefs at all.
            string prefs = Path.GetTempFileName();
            File.Delete(prefs);
            Host.PrefsFile = prefs;
            AppController app = Boot();
            int sessions = app.SessionCount;
            Assert.Equal(3, app.nortevikPlayer.FeaturePreviewHint);
            Assert.Equal("30", app.TAGsManager.getTAGsValue(TAGsManager.feature_HintTimeout));
            Assert.Equal("Tap to continue", GameObject.Find("Next").GetComponent<Text>().text);
            var products = app.nortevikPurchasing.configuredIaps;
            Assert.Contains(products, p => p.ProductId == NortevikPurchasing.IapId_PreviewHintPack);
            Assert.All(products, p => Assert.False(p.Owned));

            // Saving before Reset writes the prefs to the file, so the second boot reads them
            // back.
            PlayerPrefs.Save();
            Host.Reset();
            Host.PrefsFile = prefs;
            StartSceneAgain();
            Assert.Equal(sessions + 1, AppController.Instance.SessionCount);
            File.Delete(prefs);
        }

        private static void StartSceneAgain()
        {
            // The start scene is registered again after the Reset, then the app boots a second
            // time.
            TimeTrap.Example.StartScene.Register();
            Boot();
        }
    }
}
