/*
 * Drives the hidden-object find game through the host API. Play boots the start scene, can seed a
 * play count, a countdown or a custom item list, then loads the test level and runs two frames.
 * FindAll picks every listed item round by round, waiting between rounds for new words to come in.
 * The tests cover scoring and stars at the end, the penalty for six misses within 15 seconds,
 * drags that do not count as taps, timed play, centring a lone word and which item set a second
 * play gets.
 */
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using timetrap.domain;
using TimeTrap.Tests.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class FindTests : Game
    {
        /// <summary>
        /// Optional setup runs between booting and loading: a stored play count, a countdown in
        /// seconds and an item list that replaces the level's items when the scene loads.
        /// </summary>
        private static GameLogicFind Play(int plays = 0, int timer = 0, params string[] items)
        {
            Boot();
            if (plays > 0) PlayerPrefs.SetInt("FindGame" + FindLevel.Index, plays); // as the end dialog leaves it
            if (timer > 0) PlayerPrefs.SetInt("timer", timer); // as the menu's play-against-the-clock button leaves it
            FindLevel.Register();
            if (items.Length > 0) Host.OnScene(FindLevel.Name, () => FindLevel.Build(false, items)); // a level with these items
            Host.LoadScene(FindLevel.Name);
            Host.Frame(2);
            return GameLogicFind.Instance;
        }

        /// <summary>
        /// The layout component of the task panel, which holds the word count.
        /// </summary>
        private static TextPanelWorker Words => GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>();

        /// <summary>
        /// Sorted so that comparisons do not depend on the order of the layout.
        /// </summary>
        private static string[] WordTexts() =>
            Words.GetComponentsInChildren<TaskObjectScript>().Select(t => t.TextScript.text).OrderBy(t => t).ToArray();

        /// <summary>
        /// An item counts as clickable only while its button is interactable and its canvas group
        /// blocks raycasts.
        /// </summary>
        private static string[] Clickable() =>
            GameObject.Find("Items").GetComponentsInChildren<PickItem>().Where(p => p.GetComponent<Button>().interactable && p.GetComponent<CanvasGroup>().blocksRaycasts)
                .Select(p => p.name).OrderBy(n => n).ToArray();

        /// <summary>A point of the background well away from every item.</summary>
        private static Vector3 Empty => GameObject.Find("BackgroundArt").transform.position + new Vector3(0, -64);

        /// <summary>Taps every listed item, round after round, until no word is left; returns the items tapped.</summary>
        private static List<GameObject> FindAll(GameLogicFind logic, HashSet<string> seen)
        {
            var found = new List<GameObject>();
            // Each round records the words on show before their items are tapped.
            while (logic.activeItems.Count > 0)
            {
                seen.UnionWith(WordTexts());
                found.AddRange(logic.activeItems);
                // ToArray takes a copy because each successful tap removes the item from
                // activeItems.
                foreach (GameObject item in logic.activeItems.ToArray()) TapOn(item);
                Host.Run(1.6f); // found words leave, the next ones come in
            }
            return found;
        }

        [Fact]
        public void TappingEveryItemEndsTheLevelWithScoreAndStars()
        {
            GameLogicFind logic = Play();
            AppController app = AppController.Instance;
            string[] first = WordTexts();
            Assert.InRange(first.Length, 2, 5); // the six words do not fit in one line
            // Every listed item is clickable, and no other item is.
            Assert.Equal(logic.activeItems.Select(i => i.name).OrderBy(n => n), Clickable());

            GameObject item0 = logic.activeItems[0];
            TapOn(item0, 50); // beside the item: BackCatcher picks it
            Assert.DoesNotContain(item0, logic.activeItems);
            // The first pick scores 1000 at multiplier 1 and raises the multiplier to 2, which the
            // label shows as x2.
            Assert.Equal(1000, app.ScoreValue);
            Assert.Equal("x2", logic.multi.text);
            var seen = new HashSet<string>(first);
            List<GameObject> found = FindAll(logic, seen);
            found.Add(item0);
            // Superset, because key x2 is one word for two items; that is why six words give seven
            // finds.
            Assert.Superset(new HashSet<string> { "apple", "key x2", "lamp", "pocket watch", "old newspaper", "magnifying glass" }, seen);
            // Six finds come from the rounds, plus the first pick.
            Assert.Equal(7, found.Count);
            Assert.Equal(28000, app.ScoreValue); // 1000 × multipliers 1 to 7
            Assert.Equal(0, Words.WordsCount);
            Assert.True(logic.isNullItems);
            Assert.Equal("Well done!", Words.GetComponent<Text>().text);
            Assert.True(EndScreenController.Instance == null); // the end dialog has not opened yet

            // Three seconds later the found items have been destroyed and the end dialog is open.
            Host.Run(3f);
            Assert.All(found, item => Assert.True(item == null));
            EndScreenController end = EndScreenController.Instance;
            Assert.True(end.gameObject.activeSelf);
            // The end dialog adds a bonus of up to 10000 on top of the 28000 earned.
            Assert.InRange(end.score, 28001, 38000);
            Assert.Equal(end.score.ToString(), end.scores.text);
            // Two stars are stored for this level and in the overall total, which started at zero,
            // and the level's play count becomes 1.
            Assert.Equal(2, PlayerPrefs.GetInt("Stars_L" + FindLevel.Index));
            Assert.Equal(2, PlayerPrefs.GetInt("starsCount"));
            Assert.Equal(1, PlayerPrefs.GetInt("FindGame" + FindLevel.Index));
        }

        [Fact]
        public void SixWrongTapsWithin15SecondsBlackTheScreenAndCost2000Points()
        {
            GameLogicFind logic = Play();
            AppController app = AppController.Instance;
            GameObject[] items = logic.activeItems.ToArray();
            // Three picks score 1000 + 2000 + 3000 = 6000, and correct picks leave the miss count
            // at zero.
            for (int i = 0; i < 3; i++) TapOn(items[i]);
            Assert.Equal(6000, app.ScoreValue);
            Assert.Equal(0, logic.countPress);

            for (int i = 0; i < 5; i++) Host.Tap(Empty.x, Empty.y);
            Assert.Equal(5, logic.countPress);
            Assert.False(logic.black.activeSelf);
            Host.Tap(Empty.x, Empty.y);
            Assert.True(logic.black.activeSelf);
            // The sixth miss takes 2000 off the 6000 and resets the multiplier to 1, whose label
            // then shows nothing.
            Assert.Equal(4000, app.ScoreValue);
            Assert.Equal("4000", logic.score.text);
            Assert.Equal(1, app.ScoreMultiplierValue);
            Assert.Equal(string.Empty, logic.multi.text);
            TapOn(items[3]); // the black screen covers the items
            Assert.Contains(items[3], logic.activeItems);

            Host.Run(3f);
            Assert.False(logic.black.activeSelf);
            Assert.Equal(0, logic.countPress);
            for (int i = 0; i < 5; i++) Host.Tap(Empty.x, Empty.y);
            // Fifteen seconds after the fifth miss the window has passed, so the next miss starts
            // a new run at 1 instead of being the sixth.
            Host.Run(15f); // too slow: the count starts again
            Host.Tap(Empty.x, Empty.y);
            Assert.Equal(1, logic.countPress);
            // The screen blacked out only once, in the first run.
            Assert.False(logic.black.activeSelf);
            Assert.Equal(1, logic.countBlackScreen);
        }

        [Fact]
        public void DragIsNoTap()
        {
            GameLogicFind logic = Play();
            GameObject item = logic.activeItems[0];
            Vector3 beside = item.transform.position + new Vector3(50, 0); // a tap here would pick the item
            // Each drag starts where a tap would pick the item and ends 100 units lower; none of
            // them counts as a miss or a pick.
            for (int i = 0; i < 6; i++) Host.Drag(beside, beside + new Vector3(0, -100));
            Assert.Equal(0, logic.countPress);
            Assert.False(logic.black.activeSelf);
            Assert.Contains(item, logic.activeItems);
            Assert.Equal(0, AppController.Instance.ScoreValue);
        }

        [Fact]
        public void TimedPlayCountsDownAndMarksFindInTime()
        {
            GameLogicFind logic = Play(timer: 90);
            // Loading the level sets the timer key back to 0.
            Assert.Equal(0, PlayerPrefs.GetInt("timer"));
            // In timed play the score label shows the clock and the multiplier is hidden.
            Assert.True(logic.score.transform.parent.gameObject.activeSelf);
            Assert.False(logic.multi.gameObject.activeSelf);
            Host.Run(1f);
            // 90 seconds less one second gone shows as 01:29.
            Assert.Equal("01:29", logic.score.text);
            FindAll(logic, new HashSet<string>());
            Assert.Equal(1, PlayerPrefs.GetInt("FindInTime" + FindLevel.Index));
            Assert.False(logic.isTimer);
            // Finishing stops the clock with more than a minute still left.
            Assert.StartsWith("01:", logic.score.text);
        }

        [Fact]
        public void OneWordLeftOfTwoLinesStandsAloneInTheMiddle()
        {
            // Two long words on this screen cannot share one line.
            Host.SetScreen(800, 480, 160); // a 5.8-inch tablet: the task panel holds two lines
            Play(0, 0, "grandfather clock", "magnifying glass");
            RectTransform panel = (RectTransform)Words.transform;
            Assert.Equal(2, Words.WordsCount);
            Assert.NotEqual(Words.transform.GetChild(0).localPosition.y, Words.transform.GetChild(1).localPosition.y); // too long for one line

            TapOn(GameObject.Find("grandfather clock"));
            Host.Run(1.6f);
            Assert.Equal(1, Words.WordsCount);
            RectTransform last = (RectTransform)Words.GetComponentInChildren<TaskObjectScript>().transform;
            // A lone word is centred: y is half the panel height, and x leaves equal space on both
            // sides of its width.
            Assert.Equal(panel.rect.height / 2, last.localPosition.y, 2);
            Assert.Equal((panel.rect.width - last.sizeDelta.x) / 2, last.localPosition.x, 2);
        }

        [Fact]
        public void SecondPlayTakesTheSecondSet()
        {
            // plays = 1 stores one finished play for this level before it loads, so the level
            // takes its second item set.
            Play(1);
            Assert.Equal(new[] { "coin", "cup" }, WordTexts());
            Assert.Equal(new[] { "coin", "cup" }, Clickable());
        }
    }
}
