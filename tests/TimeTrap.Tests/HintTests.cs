/*
 * Drives the hint buttons of the in-level panel on levels that HintLevel registers. It covers the
 * lasso hint and its 30-second recharge, the photo hint that spends preview hints, the two-step
 * tutorial, and the recharge dialog whose video halves the wait. It also covers the instant-hint
 * bonus offer, which needs a network, and levels with nothing to hint. LoadLevel registers the
 * scene before booting, then loads it and runs two frames so the panel singleton is ready.
 */
using System.Linq;
using EngineHost;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class HintTests : Game
    {
        private static GameButtonsPanel LoadLevel(string scene = "Catacomb", bool nextStep = false, bool tutorial = false)
        {
            HintLevel.Register(scene, nextStep, tutorial);
            Boot();
            Host.LoadScene(scene);
            Host.Frame(2);
            return GameButtonsPanel.Instance;
        }

        private static float HintAlpha() => GameObject.Find("RightPart/Hint").GetComponent<Image>().color.a;

        [Fact]
        public void HintLassoesAnActiveItemThenRecharges()
        {
            GameButtonsPanel panel = LoadLevel();
            var find = GameLogicFind.Instance;
            Assert.Equal(3, find.activeItems.Count);

            panel.Hits();
            GameObject lasso = GameObject.Find("HintLasso");
            Assert.NotNull(lasso);
            Assert.Contains(find.activeItems, item => item.GetComponent<PickItem>().lassoGO == lasso);
            Assert.Equal(1, panel.countHint);
            // Using a hint starts a 30-second countdown and dims the button to alpha 0.
            Assert.Equal("00:30", panel.timer.text);
            Assert.Equal(0f, HintAlpha());
            Host.Run(3.2f);
            Assert.Null(GameObject.Find("HintLasso"));
            // The lasso is gone after about three seconds, and the countdown reads 27.
            Assert.Equal("00:27", panel.timer.text);
            // Once the countdown ends the timer hides, the button is fully opaque again and a
            // second hint goes through.
            Host.Run(30f);
            Assert.False(panel.timer.gameObject.activeSelf);
            Assert.Equal(1f, HintAlpha());
            panel.Hits();
            Assert.Equal(2, panel.countHint);
        }

        [Fact]
        public void PhotoHintShowsTheItemPictureForOnePreviewHint()
        {
            GameButtonsPanel panel = LoadLevel();
            var words = GameObject.Find("TaskPanel/TextPanel").GetComponentsInChildren<TaskObjectScript>();
            Assert.Equal(3, words.Length);

            // Scope puts every word in pick mode, highlighted and clickable.
            panel.OnButtonClickScope();
            Assert.All(words, w => Assert.True(w.HighlightImageScript.enabled && w.ButtonScript.interactable));
            // Picking a word ends pick mode and shows that item's own sprite on the photo
            // background.
            words[0].TaskTextPressed();
            Assert.All(words, w => Assert.False(w.HighlightImageScript.enabled));
            Assert.True(panel.photoHintBG.activeSelf);
            Sprite picture = GameObject.Find("PhotoHintBG/Item").GetComponent<Image>().sprite;
            Assert.Same(GameObject.Find("Items/" + words[0].ItemName).GetComponent<Image>().sprite, picture);
            // One preview hint is spent, leaving 2, and the scope label shows the same count.
            Assert.Equal(2, AppController.Instance.nortevikPlayer.FeaturePreviewHint);
            Assert.Equal("2", GameLogicFind.Instance.scope.text);
            panel.CloseLight();
            Assert.False(panel.photoHintBG.activeSelf);

            // Spending the two that are left makes the next scope press open the used-up dialog
            // instead of pick mode.
            AppController.Instance.nortevikPlayer.TakePreviewHint(2);
            panel.OnButtonClickScope();
            Assert.False(words[1].HighlightImageScript.enabled);
            Assert.True(panel.DialogGO.activeSelf);
            Assert.Equal("Preview hints are used up", panel.DialogGO.GetComponent<DialogResiser>().Text1.GetComponent<Text>().text);
        }

        [Fact]
        public void HintTutorialWalksThroughThePhotoHintThenTheHint()
        {
            GameButtonsPanel panel = LoadLevel(tutorial: true);
            var info = GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>();
            // About two seconds in, the photo hint tip appears with all its blockers and misses
            // stop being counted.
            Host.Run(2.2f);
            Assert.True(info.PhotoHintInfo.activeSelf);
            Assert.True(info.PhotoHintInfoBlockers.All(b => b.activeSelf));
            Assert.True(GameLogicFind.Instance.ignoreClickCounting);

            panel.OnButtonClickScope();
            Assert.False(info.PhotoHintInfo.activeSelf);
            Assert.True(info.SecondPhotoHintInfo.activeSelf);
            Assert.Equal("Select an object to hint", info.SecondPhotoHintInfo.GetComponentInChildren<Text>().text);
            GameObject.Find("TextPanel").GetComponentInChildren<TaskObjectScript>().TaskTextPressed();
            Assert.True(panel.photoHintBG.activeSelf);
            // In the tutorial the photo hint leaves the preview count at 3.
            Assert.Equal(3, AppController.Instance.nortevikPlayer.FeaturePreviewHint);
            Assert.False(info.SecondPhotoHintInfo.activeSelf);
            Host.Run(1.1f);
            // Miss counting starts again a second later.
            Assert.False(GameLogicFind.Instance.ignoreClickCounting);

            panel.CloseLight();
            // About five seconds after the photo hint closes, the hint tip appears.
            Host.Run(5.2f);
            Assert.True(info.HintInfo.activeSelf);
            panel.Hits();
            // In the tutorial the hint recharge is only 3 seconds.
            Assert.Equal("00:03", panel.timer.text);
            Host.Run(1.1f);
            Assert.False(info.HintInfo.activeSelf);
        }

        [Fact]
        public void HintDuringCooldownOffersTheVideoThatHalvesTheCooldown()
        {
            GameButtonsPanel panel = LoadLevel();
            panel.Hits();
            Host.Run(1f);
            // A second hint one second in is refused: the count stays at 1 and the recharge dialog
            // opens.
            panel.Hits();
            Assert.Equal(1, panel.countHint);
            var dialog = panel.DialogGO.GetComponent<DialogResiser>();
            Assert.True(panel.DialogGO.activeSelf);
            Assert.Equal("The Hint is recharging; it takes some time", dialog.Text1.GetComponent<Text>().text);

            // Accepting the video closes the dialog and ends the current recharge.
            dialog.ButtonOkPressed();
            Host.Run(1f);
            Assert.False(panel.DialogGO.activeSelf);
            Assert.False(panel.timer.gameObject.activeSelf);
            Assert.False(AppController.Instance.IsDayEndedForHintBonus);
            panel.Hits();
            Assert.Equal(2, panel.countHint);
            // After the video the recharge is 15 seconds, half of 30.
            Assert.Equal("00:15", panel.timer.text);
        }

        [Fact]
        public void FirstHintDuringCooldownFromLevelSixOffersTheInstantHintBonus()
        {
            // In basement the first refused hint brings up the bonus offer instead of the recharge
            // dialog.
            GameButtonsPanel panel = LoadLevel("basement");
            panel.Hits();
            panel.Hits();
            Assert.False(panel.DialogGO.activeSelf);
            GameObject bonus = GameObject.Find("DialogCanvas/InstantHintBonusDialog");
            Assert.Equal("Just now! Download our new hit and get Instant Hint as a reward",
                bonus.transform.Find("Description1").GetComponent<Text>().text);

            // The download button opens a store link and turns the fast hint on.
            bonus.GetComponent<HintBonusPanelManager>().DownloadButton();
            Assert.Equal("market://details?id=com.zenvozo.hiddenobjectadventure.vampire", Host.OpenedUrls.Last());
            Assert.True(AppController.Instance.nortevikPlayer.FeatureFastHint);
            // A frame later the dialog is gone and the recharge is cleared.
            Host.Frame();
            Assert.Null(GameObject.Find("InstantHintBonusDialog"));
            Assert.False(panel.timer.gameObject.activeSelf);
            panel.Hits();
            // With the fast hint the recharge is 4 seconds, so after 6 seconds a third hint goes
            // through.
            Assert.Equal("00:04", panel.timer.text);
            Host.Run(6f);
            panel.Hits();
            Assert.Equal(3, panel.countHint);
        }

        [Fact]
        public void InstantHintBonusNeedsANetwork()
        {
            GameButtonsPanel panel = LoadLevel("basement");
            panel.Hits();
            panel.Hits();
            // Offline, the download opens no link, grants nothing and shows a plain dialog
            // instead.
            Host.Online = false;
            GameObject.Find("InstantHintBonusDialog").GetComponent<HintBonusPanelManager>().DownloadButton();
            Assert.Empty(Host.OpenedUrls);
            Assert.False(AppController.Instance.nortevikPlayer.FeatureFastHint);
            Assert.NotNull(GameObject.Find("DialogCanvas/Dialog").GetComponent<DialogPanelManager>());
        }

        [Fact]
        public void HintWithNothingToShowNeitherThrowsNorLocksTheButton()
        {
            // The log is searched afterwards for exceptions from either scene.
            var log = new System.IO.StringWriter();
            Host.Log = log;
            Boot();
            // A level frame with no "GameController"; then a key level (ItemScore -1) whose lock and empty slot wait for keys
            // that are not in the inventory yet.
            Host.OnScene("corridor", () => { Scenes.FindLevel.Level(out _, out _); Scenes.FindLevel.Events(); });
            Host.OnScene("office_011_pazzl", () =>
            {
                KeyLevel level = KeyLevels.Build(0);
                KeyLevels.Arrow(level);
                level.repo.slots.Add(KeyLevels.Put<Image>(level.canvas, "lock", 250, 400).gameObject.AddComponent<KeyElController>().gameObject);
                level.repo.slots.Add(KeyLevels.Slot(level.canvas, "slot", "doorkey", 600, 400).gameObject);
            });
            foreach (string scene in new[] { "corridor", "office_011_pazzl" })
            {
                Host.LoadScene(scene);
                Host.Frame(2);
                GameButtonsPanel panel = GameButtonsPanel.Instance;
                // Both scenes use the other hint type; a hint finds nothing to show, so none is
                // counted and the button stays fully opaque.
                Assert.Equal(GameButtonsPanel.HintsType.other, panel.hintsType);
                panel.Hits();
                Assert.Equal(0, panel.countHint);
                Assert.Equal(1f, HintAlpha());
            }
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void HintInANextStepSceneLassoesTheNextArrow()
        {
            GameButtonsPanel panel = LoadLevel("Roadview1", nextStep: true);
            Assert.Equal(GameButtonsPanel.HintsType.other, panel.hintsType);
            panel.Hits();
            // The lasso is placed under NextArrow.
            Assert.NotNull(GameObject.Find("NextArrow/HintLasso"));
            Assert.Equal(1, panel.countHint);
        }
    }
}
