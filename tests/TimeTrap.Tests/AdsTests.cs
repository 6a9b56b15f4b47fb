/*
 * Drives the booted game through the Host's frame loop and counts, in the Host log, how often each
 * interstitial unit reports opening. The first test walks three level changes: one where the low
 * unit shows after the higher ones failed offline, one right after an ad, and one after buying the
 * no-ads item. The second taps the rewarded button in the preview-hint dialog twice, online and
 * then offline, and checks the hint count, the wall and the alert.
 */
using System.IO;
using System.Text.RegularExpressions;
using EngineHost;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace TimeTrap.Tests
{
    // J14: interstitials between levels and the rewarded video.
    public class AdsTests : Game
    {
        /// <summary>
        /// Each test gets its own instance, so the constructor installs a fresh buffer and Shown
        /// counts only that test's lines.
        /// </summary>
        private readonly StringWriter log = new StringWriter();

        public AdsTests() => Host.Log = log;

        /// <summary>
        /// The unit id is escaped because it must match literally; Shown(Low) is 1 after the first
        /// level change below.
        /// </summary>
        private int Shown(string unit) => Regex.Matches(log.ToString(), Regex.Escape("InterstitialAd(" + unit + ").Show: opening")).Count;
        private static int Scene => SceneManager.GetActiveScene().buildIndex;
        private const string Highest = "ca-app-pub-YOUR_ADMOB_HIGHEST_INTERSTITIAL_UNIT_ID", Low = "YOUR_ADMOB_AD_UNIT_ID_1";

        [Fact]
        public void InterstitialFallsBackShowsBetweenLevelsThenTheLevelLoadsButNotWithNoAds()
        {
            AppController app = Boot();
            // With the counter at 1 the next MoveToLevel shows an ad, and showing it resets the
            // counter to 0, as asserted below.
            app.nortevikPlayer.ScenesPlayedFromLastAD = 1;
            Host.Online = false; // the highest and the high interstitial fail to load, the low one then loads
            Host.LoadScene(2);
            Host.Frame(2);
            // One online frame lets the low unit finish loading before the level change.
            Host.Online = true;
            Host.Frame();
            // The ad opens first: the scene stays at 2 and level 3 only loads after half a
            // simulated second.
            app.MoveToLevel(3, true);
            Assert.Equal(1, Shown(Low));
            Assert.Equal(2, Scene);
            Assert.Equal(0, app.nortevikPlayer.ScenesPlayedFromLastAD);
            Host.Run(0.5f);
            Assert.Equal(3, Scene);

            // The counter is back at 1, yet Low's open count stays at 1 after this change.
            app.nortevikPlayer.ScenesPlayedFromLastAD++;
            app.MoveToLevel(4, true); // level 3 loaded right after an ad: none was requested
            Host.Run(0.5f);
            Assert.Equal(4, Scene);
            Assert.Equal(1, Shown(Low));

            // Approving the purchase and running one frame completes the no-ads buy, which sets
            // FeatureNoAds.
            StandInStore.ApproveNextPurchase();
            app.nortevikPurchasing.BuyItem(NortevikPurchasing.IapId_GoldMaster);
            Host.Frame();
            Assert.True(app.nortevikPlayer.FeatureNoAds);
            app.MoveToLevel(5, true);
            Host.Run(0.5f);
            Assert.Equal(5, Scene);
            // With no-ads the highest unit still loads but never opens, and the counter is left at
            // 1 instead of being reset.
            Assert.Contains(Highest + ") loaded", log.ToString());
            Assert.Equal(0, Shown(Highest));
            Assert.Equal(1, app.nortevikPlayer.ScenesPlayedFromLastAD);
        }

        [Fact]
        public void RewardedVideoGivesThreePreviewHintsAndNoVideoAlerts()
        {
            AppController app = Boot();
            // Scene 2 gets the level GUI, so GameButtonsPanel exists once it loads.
            FindLevel.RegisterGui(2);
            Host.LoadScene(2);
            Host.Frame();
            var dialog = GameButtonsPanel.Instance.DialogGO.GetComponent<DialogResiser>();
            dialog.OpenDialog(DialogResiser.DialogType.PreviewHint);
            // The tap hits the rewarded button, and the wall covers the screen while the video
            // plays.
            Host.Tap(468, 220);
            Assert.True(GameButtonsPanel.Instance.WallGO.activeSelf);
            // Going offline after the tap does not stop the reward: the 3 hints a boot gives
            // become 6 and the wall goes away.
            Host.Online = false;
            Host.Frame();
            Assert.Equal(6, app.nortevikPlayer.FeaturePreviewHint);
            Assert.False(GameButtonsPanel.Instance.WallGO.activeSelf);
            Host.Run(1f);
            Assert.False(dialog.gameObject.activeSelf);

            dialog.OpenDialog(DialogResiser.DialogType.PreviewHint);
            // Offline, the same tap brings up a second DialogPanelManager, the dialog stays open
            // and no hints are added.
            Host.Tap(468, 220);
            Host.Frame();
            Assert.Equal(2, Object.FindObjectsOfType<DialogPanelManager>().Length);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal(6, app.nortevikPlayer.FeaturePreviewHint);
        }
    }
}
