/*
 * Exercises moving between scenes: from the level menu, with the in-level Next button, through the
 * bonus and open-all dialogs, and the zoom tip. The constructor hooks Level to all 56 level names,
 * so each level scene gets the frame that the load and Next code look for. BootLogged swaps the
 * null log for a StringWriter so that analytics lines can be searched. The tests seed PlayerPrefs
 * before booting, then check build indices, stored keys and logged events.
 */
using System.IO;
using EngineHost;
using timetrap.domain;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class GoToLevelTests : Game
    {
        private readonly StringWriter log = new StringWriter();

        public GoToLevelTests()
        {
            // Levels are numbered 1 to 56, and GetLevelNameByIndex gives each one the scene name
            // that the builder is hooked to.
            for (int n = 1; n <= 56; n++)
                Host.OnScene(AppController.GetLevelNameByIndex(n), Level);
        }

        /// <summary>A level as OnSceneWasLoaded and GameButtonsPanel.Next see it: the level frame (Scenes/FindLevel) with a
        /// scrolled "LevelCanvas", its first screen's message, the zoom tip and the get-more-stars panel.</summary>
        internal static void Level()
        {
            new GameObject("LanguageController").AddComponent<LanguageController>();
            FindLevel.Level(out GUIPanelResizer gui, out _);
            // An object named GameController, which the plain level frame lacks.
            new GameObject("GameController");
            GameObject level = gui.LevelPanel.transform.parent.gameObject;
            // The scroll rect gives the load code a movementType to set; it is checked later as
            // Clamped.
            level.AddComponent<ScrollRect>();
            StartScene.Child<Text>(GuiPanel.Rect(GuiPanel.Rect(level, "FirstScreen").gameObject, "Down").gameObject, "Message");
            ZoomInfoPanel.Build(level);
            var stars = StartScene.Child<GetMoreStarsPanel>(StartScene.Canvas("GuiCanvas", 5), "GetMoreStars");
            stars.starsCountInfoText = Fading(stars.gameObject, "StarsCountInfo");
            stars.firstAchieveInfoText = Fading(stars.gameObject, "FirstAchieveInfo");
            GameButtonsPanel panel = gui.GetComponent<GameButtonsPanel>();
            panel.GetMoreStarsGO = stars.gameObject;
            // The stars panel starts hidden; Next shows it when stars fall short.
            panel.GetMoreStarsGO.SetActive(false);
        }

        /// <summary>
        /// Adds a Text child with the CanvasGroup and fade script that a fading info text needs,
        /// and returns the child's object.
        /// </summary>
        private static GameObject Fading(GameObject parent, string name)
        {
            GameObject text = StartScene.Child<Text>(parent, name).gameObject;
            text.AddComponent<CanvasGroup>();
            text.AddComponent<PanelFadeAnimationScript>();
            return text;
        }

        private AppController BootLogged()
        {
            // Swapped in before Boot so that start-up events are captured as well.
            Host.Log = log;
            return Boot();
        }

        private static int Scene => SceneManager.GetActiveScene().buildIndex;

        [Fact]
        public void FromTheMenuALevelLoadsWithItsBookkeepingAndAGatedLevelShowsTheAlert()
        {
            // Seeded progress: 24 levels reached, 10 stars, and two finished plays of level 3,
            // which is logged later as PassCount=2.
            PlayerPrefs.SetInt("MaxPlayedLevel", 24);
            PlayerPrefs.SetInt("LastPlayedLevel", 23);
            PlayerPrefs.SetInt("LastPlayedGameLevel", 23);
            PlayerPrefs.SetInt("starsCount", 10);
            PlayerPrefs.SetInt("FindGame3", 2);
            AppController app = BootLogged();
            Menu.Open(app, 2, 22, 23);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.Equal("lvl22", app.nortevikPlayer.WhiteBox);
            // The selector is scrolled to level 22 of 54 positions: 22 / 54 ≈ 0.4074.
            Assert.Equal(22 / 54f, GameObject.Find("SelectLevels").GetComponent<ScrollRect>().horizontalScrollbar.value, 4);

            // Level 23 is gated, so the menu stays at build index 1 and the stars alert opens.
            Tap("lvl23");
            Host.Run(0.5f);
            Assert.Equal(1, Scene);
            Assert.Equal("Get more stars and fill up your collection!", GameObject.Find("DialogCanvas/Dialog/Info").GetComponent<Text>().text);
            // scenehiddenlight needs 12 stars, more than the 10 stored.
            Assert.Equal(12, AppController.GetMinStarsForLevel("scenehiddenlight"));
            GameObject.Find("DialogCanvas/Dialog/OK").GetComponent<Button>().onClick.Invoke();
            Host.Run(0.6f);

            // lvl2 is open: a busy indicator shows at once, and half a second later Level01hidden
            // is the active scene.
            Tap("lvl2");
            Assert.NotNull(GameObject.Find("ActivityIndicator"));
            Host.Run(0.5f);
            Assert.Equal("Level01hidden", SceneManager.GetActiveScene().name);
            // 3 is stored as the last played level, while MaxPlayedLevel stays 24 because 3 is
            // lower.
            Assert.Equal(3, PlayerPrefs.GetInt("LastPlayedLevel"));
            Assert.Equal(3, PlayerPrefs.GetInt("LastPlayedGameLevel"));
            Assert.Equal(24, app.MaxPlayedLevel);
            Assert.True(PlayerPrefs.HasKey("bonusScore"));
            Assert.Contains("LogEvent level_start {level=3, PassCount=2}", log.ToString());
            // The zoom tip is marked as shown on this first visit.
            Assert.Equal(1, PlayerPrefs.GetInt("ZoomInfoWasShown"));
            Assert.NotNull(GameObject.Find("LevelCanvas/FirstScreen/Down/Message").GetComponent<Outline>());
            Assert.Equal(ScrollRect.MovementType.Clamped, GameObject.Find("LevelCanvas").GetComponent<ScrollRect>().movementType);
        }

        [Fact]
        public void NextAsksForTheStarsFrozenAtFirstSightAndUpToTheTagCap()
        {
            // With the open-all offer already used twice, only the stars panel can appear.
            PlayerPrefs.SetInt("starsCount", 5);
            PlayerPrefs.SetInt("openAllDialogCount", 2);
            AppController app = BootLogged();
            Host.LoadScene(23);
            Host.Frame();

            // From scene 23 the player has 5 stars and is 2 short, so Next shows the panel and
            // stays.
            GameButtonsPanel.Instance.Next();
            GameObject panel = GameObject.Find("GetMoreStars");
            Assert.Equal("You need 2 more stars to open the next level", panel.transform.Find("StarsCountInfo").GetComponent<Text>().text);
            // Once the panel has faded in, a tap anywhere closes it and the scene does not change.
            Host.Run(1.2f);
            Host.Tap(10, 10);
            Host.Run(0.6f);
            Assert.False(panel.activeSelf);
            Assert.Equal(23, Scene);

            // With 7 stars Next goes ahead: an activity indicator shows for a frame, then scene 24
            // loads and becomes the max played level.
            PlayerPrefs.SetInt("starsCount", 7);
            GameButtonsPanel.Instance.Next();
            Host.Frame();
            Assert.True(GameButtonsPanel.Instance.activityIndicator.activeSelf);
            Host.Run(0.5f);
            Assert.Equal(24, Scene);
            Assert.Equal(24, PlayerPrefs.GetInt("MaxPlayedLevel"));

            // 40 stars is enough to go from scene 32 to scene 33.
            PlayerPrefs.SetInt("starsCount", 40);
            Host.LoadScene(32);
            GameButtonsPanel.Instance.Next();
            Host.Run(0.5f);
            Assert.Equal(33, Scene);
            Assert.Equal(38, AppController.GetMinStarsForLevel("FRINGEfrozentime"));
        }

        [Theory]
        [InlineData(8, "InstantHintBonusDialog", "OpenInstantHintBonusDialog", "isInstantHintBonusShown", 9)]
        [InlineData(25, "PhotoHintBonusDialog", "OpenPhotoHintBonusDialog", "isPhotoHintBonusShown", 26)]
        [InlineData(57, "LastDialog", "OpenLastDialog", "isLastDialogShown", 1)]
        public void LeavingABonusSceneShowsItsDialogOnce(int scene, string dialog, string analyticsEvent, string shownKey, int next)
        {
            // The open-all offer is capped out, so only the bonus dialog can show.
            PlayerPrefs.SetInt("openAllDialogCount", 2);
            BootLogged();
            Host.LoadScene(scene);
            Host.Frame();

            // The first Next stays on the scene, opens the dialog, stores its shown flag and logs
            // the event with the scene's name and index.
            GameButtonsPanel.Instance.Next();
            Host.Run(0.5f);
            Assert.Equal(scene, Scene);
            Assert.NotNull(GameObject.Find("DialogCanvas/" + dialog).GetComponent<HintBonusPanelManager>());
            Assert.Equal(1, PlayerPrefs.GetInt(shownKey));
            Assert.Contains("LogEvent " + analyticsEvent + " {level_name=" + SceneManager.GetActiveScene().name + ", level=" + scene + "}", log.ToString());

            // A second Next skips the dialog and moves on; after scene 57 the next index is 1.
            GameButtonsPanel.Instance.Next();
            Host.Run(0.5f);
            Assert.Equal(next, Scene);
            Assert.Null(GameObject.Find(dialog));
        }

        [Fact]
        public void TheOpenAllOfferComesEveryOtherSceneAtMostTwice()
        {
            BootLogged();
            Host.LoadScene(10);
            Host.Frame();

            // From scene 10 the offer shows on the first and third Next and then stops, once its
            // count reaches two.
            bool[] offered = { true, false, true, false, false };
            for (int i = 0; i < offered.Length; i++)
            {
                GameButtonsPanel.Instance.Next();
                Host.Frame();
                GameObject offer = GameObject.Find("DialogCanvas/OpenAllDialog");
                Assert.Equal(offered[i], offer != null);
                if (offer != null)
                    offer.transform.Find("Continue").GetComponent<Button>().onClick.Invoke();
                Host.Run(0.5f);
                // Every Next moves on whether or not the offer showed, to scenes 11 through 15.
                Assert.Equal(11 + i, Scene);
            }
            Assert.Equal(2, PlayerPrefs.GetInt("openAllDialogCount"));
        }

        [Fact]
        public void TheZoomTipIsHiddenOnLaterVisits()
        {
            // Marked as shown by an earlier visit.
            PlayerPrefs.SetInt("ZoomInfoWasShown", 1);
            Boot();
            Host.LoadScene(3);
            Assert.False(GameObject.Find("LevelCanvas").transform.Find("ZoomInfoPanel").gameObject.activeSelf);
        }
    }
}
