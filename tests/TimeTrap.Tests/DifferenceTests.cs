/*
 * Builds the spot-the-difference level in code, with two side-by-side scrolled pictures of 14
 * tappable differences, the GUI panel, the timer texts and the end dialog, then loads it through
 * the Host and plays it with taps and drags. BuildLevel runs when the Host loads the level,
 * Picture builds each half, and LoadLevel boots and returns the running GameLogicDifference. One
 * test finds every pair and checks the counts, circles, score pop-up, stars, saved progress and
 * leaderboard row. The other checks when wrong taps start to take points.
 */
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class DifferenceTests : Game
    {
        private const string Level = "difference01";
        private const int BuildIndex = 25;

        /// <summary>The spot-the-difference level as its scene holds it: two scrolled pictures with 14 differences each,
        /// named in pairs, the GuiPanel fitted to both, and the end dialog on "GUIPanelCanvas", where the score pop-ups go.</summary>
        private static void BuildLevel()
        {
            // Camera.main finds a camera by the MainCamera tag.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("CameraLeft").AddComponent<Camera>();
            new GameObject("CameraRight").AddComponent<Camera>();
            new GameObject("LanguageController").AddComponent<LanguageController>();
            var gc = new GameObject("GameController");
            var logic = gc.AddComponent<GameLogicDifference>();
            var timer = gc.AddComponent<DifferenceTimer>();
            var scroll = gc.AddComponent<ScrollToFinger>();
            // A Text pop-up built by Sprite<Text>, so it takes no raycasts.
            GameObject popUp = Host.Prefab(() => Sprite<Text>("AddToScore"));
            logic.levelLeft = Picture("Left", 0, popUp, out scroll.levelLeft);
            // The right picture begins at half the screen width; both pictures share the pop-up
            // prefab.
            logic.levelRight = Picture("Right", Screen.width / 2f, popUp, out scroll.levelRight);
            // A copy of the right-hand differences list.
            logic.firstElements = logic.levelRight.ToList();
            // Each picture's scroll change calls ScrollToFinger for its own side; the test drags
            // only the left picture and expects the right one to match.
            scroll.levelLeft.onValueChanged.AddListener(_ => scroll.ScrollFingerLeft());
            scroll.levelRight.onValueChanged.AddListener(_ => scroll.ScrollFingerRight());
            logic.cycle = Host.Prefab(() => Sprite<Image>("cycle"));
            logic.oval = Host.Prefab(() => Sprite<Image>("oval"));

            GUIPanelResizer gui = GuiPanel.Build(scroll.levelLeft.gameObject);
            // The panel is built on the left scroll view, and the right one is added as the second
            // panel.
            gui.SecondLevelPanel = scroll.levelRight.gameObject;
            logic.countDifferences = gui.TextPanel.transform.Find("TextPanel").GetComponent<Text>();
            Transform holder = gui.CentralPart.transform.Find("holder");
            timer.score = holder.Find("Score").GetComponent<Text>();
            timer.multi = holder.Find("Multi").GetComponent<Text>();
            timer.timerProgresbar = holder.Find("TimerBar").GetComponent<Image>();
            // The end dialog gets its own canvas, "GUIPanelCanvas", which is where the first test
            // looks for the score pop-up.
            logic.endScreen = EndDialog.Build(StartScene.Canvas("GUIPanelCanvas", 2)).gameObject;

            FindLevel.Events();
        }

        private static GameObject Sprite<T>(string name) where T : Graphic
        {
            var go = new GameObject(name);
            // With raycastTarget off, circles, ovals and pop-ups never catch a tap meant for a
            // difference beneath them.
            go.AddComponent<T>().raycastTarget = false;
            return go;
        }

        private static List<GameObject> Picture(string side, float left, GameObject popUp, out ScrollRect scroll)
        {
            GameObject canvas = StartScene.Canvas("LevelCanvas" + side, 0);
            var view = new Vector2(Screen.width / 2f, Screen.height);
            ((RectTransform)canvas.transform).sizeDelta = view;
            // The canvas is centred in its half: on a 1136-wide screen the left one sits at x 284
            // and the right one at 852.
            canvas.transform.position = new Vector3(left + view.x / 2, view.y / 2);
            scroll = GuiPanel.Stretch(GuiPanel.Rect(canvas, "Scroll")).gameObject.AddComponent<ScrollRect>();
            scroll.gameObject.AddComponent<MouseOverControl>();
            Image background = StartScene.Child<Image>(scroll.gameObject, "Background");
            background.gameObject.tag = side + "Background";
            // At 700 high the picture is taller than the 640-high view, so it scrolls vertically.
            background.rectTransform.sizeDelta = new Vector2(view.x, 700);
            scroll.content = background.rectTransform;
            GameObject items = GuiPanel.Rect(background.gameObject, "Items").gameObject;
            items.tag = "Items";
            ((RectTransform)items.transform).sizeDelta = background.rectTransform.sizeDelta;
            var differences = new List<GameObject>();
            for (int i = 0; i < 14; i++)
            {
                Image d = StartScene.Child<Image>(items, "diff" + i);
                d.sprite = Resources.Load<Sprite>("Images/difference01/diff" + i);
                d.rectTransform.sizeDelta = new Vector2(40, 40);
                // Columns are at 0.1, 0.3 and so on up to 0.9, and rows at 0.35, 0.5 and 0.65;
                // diff7 lands at (0.5, 0.5).
                d.rectTransform.anchorMin = d.rectTransform.anchorMax = new Vector2(0.1f + i % 5 * 0.2f, 0.35f + i / 5 * 0.15f);
                var pick = d.gameObject.AddComponent<PickDifference>();
                pick.popUpScorePrefab = popUp;
                var button = d.gameObject.AddComponent<Button>();
                // The buttons start disabled; once the level loads, the test expects the
                // right-hand ones to be active and interactable.
                button.interactable = false;
                button.onClick.AddListener(side == "Left" ? pick.PickDiffLeft : pick.PickDiffRight);
                // Only the left differences start active.
                d.gameObject.SetActive(side == "Left");
                differences.Add(d.gameObject);
            }
            return differences;
        }

        private static GameLogicDifference LoadLevel()
        {
            Host.OnScene(Level, BuildLevel);
            Boot();
            Host.LoadScene(Level);
            // One frame lets the level start before GameLogicDifference.Instance is read.
            Host.Frame();
            return GameLogicDifference.Instance;
        }

        [Fact]
        public void FindingAllDifferencesOpensTheEndScreenAndWritesStars()
        {
            // The log is kept so the end of the test can check that no exception was written.
            var log = new System.IO.StringWriter();
            Host.Log = log;
            GameLogicDifference logic = LoadLevel();
            Assert.True(Social.localUser.authenticated);
            Assert.Equal("14 differences", logic.countDifferences.text);
            Assert.Equal(14, logic.selectedElementsLeft.Count);
            Assert.All(logic.selectedElementsRight, d => Assert.True(d.activeSelf && d.GetComponent<Button>().interactable));

            var left = GameObject.Find("LevelCanvasLeft/Scroll").GetComponent<ScrollRect>();
            var right = GameObject.Find("LevelCanvasRight/Scroll").GetComponent<ScrollRect>();
            // A 100 px upward drag in the left picture, at x 100.
            Host.Drag(new Vector2(100, 500), new Vector2(100, 600));
            Assert.NotEqual(0f, left.normalizedPosition.y);
            Assert.Equal(left.normalizedPosition, right.normalizedPosition);

            // Zip pairs each right difference with its left twin as a tuple of First and Second.
            var pairs = logic.selectedElementsRight.Zip(logic.selectedElementsLeft).ToList();
            for (int i = 0; i < pairs.Count; i++)
            {
                // Taps alternate between the right and the left member of each pair; either tap
                // disables both buttons.
                TapOn(i % 2 == 0 ? pairs[i].First : pairs[i].Second);
                Assert.False(pairs[i].First.GetComponent<Button>().interactable || pairs[i].Second.GetComponent<Button>().interactable);
            }
            Host.Run(3f);

            Assert.Equal(0, logic.countDiff);
            Assert.Equal("Well done!", logic.countDifferences.text);
            // Finding all 14 pairs leaves one circle on each picture, 28 in all.
            Assert.Equal(28, Object.FindObjectsOfType<Image>().Count(c => c.name.StartsWith("cycle")));
            Transform gui = GameObject.Find("GUIPanelCanvas").transform;
            // The last child of GUIPanelCanvas is the newest score pop-up.
            Assert.Equal("+14000", gui.GetChild(gui.childCount - 1).GetComponent<Text>().text);
            Assert.True(logic.endScreen.activeSelf);
            Assert.Equal(1000 * 105, AppController.Instance.ScoreValue);
            // Build index 25 gets three stars, the star total is 3 and the level's own key is set
            // to 1.
            Assert.Equal(3, AppController.GetStarsForLevel(BuildIndex));
            Assert.Equal(3, PlayerPrefs.GetInt("starsCount"));
            Assert.Equal(1, PlayerPrefs.GetInt(Level));

            Assert.Equal(14, AppController.GetPlayedItemsCountForLevel(BuildIndex));
            Assert.Equal(14, AppController.GetPlayedItemsForLevel(BuildIndex).Count);
            var end = logic.endScreen.GetComponent<EndScreenController>();
            Assert.True(end.GetComponent<EndScreenResizer>().Leaderboard.activeSelf);
            // The first leaderboard row is the player's, with the score the end screen shows.
            Assert.Equal("1 You " + end.scores.text, EndDialog.Rows(end)[0]);
            Assert.DoesNotContain("Exception", log.ToString());
        }

        [Fact]
        public void ThreeWrongTapsInTheWindowAfterTheFirstTakePoints()
        {
            GameLogicDifference logic = LoadLevel();
            TapOn(logic.selectedElementsRight[0]);
            // Tapping the same difference a second time leaves the score at 3000.
            TapOn(logic.selectedElementsRight[0]);
            Assert.Equal(3000, AppController.Instance.ScoreValue);
            Host.Run(3.5f);

            Host.Tap(30, 610);
            Host.Tap(300, 50);
            Host.Tap(30, 610);
            Host.Tap(30, 610);
            // The first four wrong taps take nothing and count no black screen.
            Assert.Equal(3000, AppController.Instance.ScoreValue);
            Assert.Equal(0, DifferenceTimer.Instance.countBlack);

            Host.Tap(30, 610);
            // The next wrong tap takes 2000 points, from 3000 to 1000, drops the multiplier to 1
            // and counts one black screen.
            Assert.Equal(1000, AppController.Instance.ScoreValue);
            Assert.Equal("Score: 1000", DifferenceTimer.Instance.score.text);
            Assert.Equal(1, AppController.Instance.ScoreMultiplierValue);
            Assert.Equal(1, DifferenceTimer.Instance.countBlack);
            Assert.Equal(12, logic.countDiff);
        }
    }
}
