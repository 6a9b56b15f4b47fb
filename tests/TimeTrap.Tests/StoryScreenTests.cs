/*
 * Checks the story screens that LoadSceneAnimationController runs on "PresceneScriptCanvas": which
 * elements they show, how a tap or a timed keypoint ends them, and what follows, whether a level,
 * the zoom tip or the menu. Each test sets the screen and PlayerPrefs before Boot and registers
 * scene builders with Host.OnScene. The tip field is filled only when the View1 builder runs, so
 * tests can inspect the zoom tip after that scene loads.
 */
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using TimeTrap.Example;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class StoryScreenTests : Game
    {
        /// <summary>
        /// Null until a View1 load runs the LevelWithZoomTip builder.
        /// </summary>
        private ZoomInfoManager tip;

        /// <summary>
        /// Looked up afresh on each call, because the script canvas is created and destroyed with
        /// the scenes.
        /// </summary>
        private static List<GameObject> Elements() =>
            GameObject.Find("PresceneScriptCanvas").GetComponent<LoadSceneAnimationController>().activeElements;

        [Fact]
        public void TheStartStoryMovesOnToTheLastPlayedLevelAfterATap()
        {
            Host.SetScreen(1024, 768, 132);
            // The stored level 4 leads to the scene named by index 3, which is the one the test
            // expects after the second tap.
            PlayerPrefs.SetInt("LastPlayedLevel", 4);
            Boot();
            List<GameObject> elements = Elements();
            Assert.Equal(new[] { "start_bg", "clock", "start_story_1", "start_frame" }, elements.Select(e => e.name));
            Assert.StartsWith("People vanish", elements[2].GetComponent<Text>().text);
            Assert.StartsWith("The trail", elements[3].GetComponent<LoadscreenImageAndTextManager>().textGO.GetComponent<Text>().text);
            Assert.Equal(64f, GameObject.Find("BorderTop").GetComponent<RectTransform>().sizeDelta.y);

            Host.Tap(0, 0); // within the 2 s skip lock: changes nothing
            // Two seconds pass the skip lock. Over the next 20 frames the clock should cycle
            // through 4 sprites, while nothing ends and the Start scene stays active.
            Host.Run(2f);
            var clockFrames = new HashSet<string>();
            for (int i = 0; i < 20; i++)
            {
                Host.Frame();
                clockFrames.Add(elements[1].GetComponent<Image>().sprite.name);
            }
            Assert.Equal(4, clockFrames.Count);
            Assert.Equal(1f, elements[0].GetComponent<Image>().color.a);
            Assert.DoesNotContain(elements, e => e.GetComponent<LoadscreenImageAndTextManager>().isEnded);
            Assert.Equal("Start", SceneManager.GetActiveScene().name);

            // Past the lock, a tap ends the story, and one second later the level scene is active.
            Host.Tap(0, 0);
            Host.Run(1f);
            Assert.Equal(AppController.GetLevelNameByIndex(3), SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ALevelPreScriptEndsOnATapWithTheScreenHiddenAndTheZoomTipShownTheFirstTime()
        {
            Host.SetScreen(960, 640, 160);
            LevelWithZoomTip();
            Boot().MoveToLevel(2);
            Host.Run(2.5f);
            GameObject screen = GameObject.Find("PresceneCanvas");
            // The canvas is 1136 wide and keeps the screen's aspect ratio: 1136 * 640 / 960 ≈
            // 757.33 high.
            Assert.Equal(new Vector2(1136, 1136 * 640 / 960f), GameObject.Find("PresceneScriptCanvas").GetComponent<RectTransform>().sizeDelta);
            Assert.Equal(new[] { "prescript_bg", "clock", "view1_story_1", "prescript_note" }, Elements().Select(e => e.name));

            // The tap hides PresceneCanvas and destroys the script canvas. Because the flag was
            // unset, the tip's Image is enabled and the flag is stored as 1.
            Host.Tap(0, 0);
            Host.Run(1f);
            Assert.False(screen.activeSelf);
            Assert.Null(GameObject.Find("PresceneScriptCanvas"));
            Assert.True(tip.GetComponent<Image>().enabled);
            Assert.Equal(1, PlayerPrefs.GetInt("zoomInfoPanelWasShown"));
        }

        [Fact]
        public void WithoutATapTheTimedKeypointEndsTheLevelPreScriptAndATipShownBeforeIsRemoved()
        {
            // With the flag already set, the script is still present at 9 s. By 11 s the timed
            // keypoint has ended it, and the tip is both inactive and not drawn.
            PlayerPrefs.SetInt("zoomInfoPanelWasShown", 1);
            LevelWithZoomTip();
            Boot().MoveToLevel(2);
            Host.Run(9f);
            GameObject screen = GameObject.Find("PresceneCanvas");
            Assert.NotNull(GameObject.Find("PresceneScriptCanvas"));

            Host.Run(2f);
            Assert.False(screen.activeSelf);
            Assert.False(tip.gameObject.activeSelf);
            Assert.False(tip.GetComponent<Image>().enabled);
        }

        [Fact]
        public void ALevelWithoutAPreScriptPutsTheStoryAwayAtOnce()
        {
            // MoveToLevel(4) loads the scene named by index 3. That scene has a story screen but
            // no pre-script, so within 0.5 s no script canvas exists.
            Host.OnScene(AppController.GetLevelNameByIndex(3), () => StartScene.StoryScreen());
            Boot().MoveToLevel(4);
            Host.Run(0.5f);
            Assert.Equal(AppController.GetLevelNameByIndex(3), SceneManager.GetActiveScene().name);
            Assert.Null(GameObject.Find("PresceneScriptCanvas"));
        }

        [Fact]
        public void TheFinalStoryTurnsToTheMenuMusicAndLoadsTheMenu()
        {
            PlayerPrefs.SetInt("isLastDialogShown", 1);
            Host.OnScene("END_all", () => StartScene.StoryScreen());
            AppController app = Boot();
            // Both sources get clips so that isPlaying can show the switch: before the tap only
            // the background plays, and after it only the menu source does.
            app.AudioManager.MenuSource.clip = new AudioClip();
            app.AudioManager.BackgroundSource.clip = new AudioClip();
            app.AudioManager.BackgroundSource.Play();
            // The last build index is END_all, whose builder supplies the story screen; its third
            // element should be final_story_1.
            app.MoveToLevel(SceneManager.sceneCountInBuildSettings - 1);
            Host.Run(3f);
            Assert.Equal("final_story_1", Elements()[2].name);

            Host.Tap(0, 0);
            Host.Run(3f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.True(app.AudioManager.MenuSource.isPlaying);
            Assert.False(app.AudioManager.BackgroundSource.isPlaying);
        }

        [Fact]
        public void AnAnimatedItemKeepsItsPlaceOnTheAxesItsKeypointsLeaveOut()
        {
            var items = new List<RectTransform>();
            Host.Build(() =>
            {
                GameObject canvas = StartScene.Canvas("Canvas", 0);
                for (int i = 0; i < 2; i++)
                {
                    RectTransform item = StartScene.Child<Image>(canvas, "item" + i).rectTransform;
                    // Both items start at (100, -50), so any difference at the end comes from the
                    // keypoints of their object index.
                    item.anchoredPosition = new Vector2(100, -50);
                    var animated = item.gameObject.AddComponent<AnimatedItemController>();
                    animated.xmlPath = "Animations/slide";
                    animated.objectIndex = i;
                    animated.isLooped = false;
                    animated.triggerActive = true;
                    items.Add(item);
                }
            });
            Host.Run(1f);
            // Rounding removes float drift from the animation steps before the exact comparison.
            Vector2 At(int i) => new Vector2(Mathf.Round(items[i].anchoredPosition.x), Mathf.Round(items[i].anchoredPosition.y));
            // object 0 has no x/y: it starts where the scene put it, then moves by dx only
            Assert.Equal(new Vector2(120, -50), At(0));
            // object 1 starts at its x/y, moves by dx only, then to y only
            Assert.Equal(new Vector2(120, -100), At(1));
        }

        /// <summary>
        /// Registers the View1 builder that MoveToLevel(2) triggers, and keeps its ZoomInfoManager
        /// in tip.
        /// </summary>
        private void LevelWithZoomTip() =>
            Host.OnScene("View1", () =>
            {
                StartScene.StoryScreen();
                tip = ZoomInfoPanel.Build(StartScene.Canvas("Canvas", 0));
            });
    }
}
