/*
 * Checks the menu rows and the level collection against player progress stored in PlayerPrefs. The
 * prefs are set before Boot, and the scene is then built through Menu or the Collection builder.
 * The helpers read state straight from the objects: a row counts as unlocked only when its Button
 * is interactable and its Lock child is hidden; an item counts as completed when its Image shows
 * the controller's completed sprite; and its particle shows when the Particle child is active.
 * Taps on rows are then checked by which scene becomes active.
 */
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
    public class MenuRowsTests : Game
    {
        private static GameObject Find(string name) => GameObject.Find(name);

        /// <summary>
        /// Both conditions are needed, so a row with an interactable button but a visible lock
        /// reads as locked.
        /// </summary>
        private static bool Unlocked(string name) =>
            Find(name).GetComponent<Button>().interactable && !Find(name).transform.Find("Lock").gameObject.activeSelf;

        private static bool Completed(string item) =>
            Find(item).GetComponent<Image>().sprite == Find(item).GetComponent<StandItemController>().CompletedItemSprite;

        private static bool Particle(string item) => Find(item).transform.Find("Particle").gameObject.activeSelf;

        [Fact]
        public void RowsLockAndUnlockByMaxPlayedLevelShowCompletionAndAPlayButtonLoadsItsLevel()
        {
            // With MaxPlayedLevel 4, rows lvl1 to lvl3 unlock while lvl4 and fuse02-1 stay locked.
            // In the asserts, keys ending in 3 go with the Level01hidden items and keys ending in
            // 4 with the Catacomb items.
            PlayerPrefs.SetInt("MaxPlayedLevel", 4);
            // A FindGame value of 1 completes only the first pass item; the second test uses 2 to
            // complete both.
            PlayerPrefs.SetInt("FindGame3", 1);
            PlayerPrefs.SetInt("Stars_L3", 3);
            PlayerPrefs.SetInt("FindInTime4", 1);
            PlayerPrefs.SetFloat("MenuScrollBar", 0.4f);
            Menu.Open(Boot(), 2, 3, 4);

            Assert.True(Unlocked("lvl1") && Unlocked("lvl2") && Unlocked("lvl3"));
            Assert.False(Unlocked("lvl4") || Unlocked("fuse02-1"));
            Assert.True(Unlocked("Level01hidden-1") && Completed("Level01hidden-1") && Particle("Level01hidden-1"));
            Assert.False(Completed("Level01hidden-2") || Particle("Level01hidden-2"));
            var stars = Find("Level01hidden-Stars").GetComponent<StandItemController>();
            Assert.True(Completed("Level01hidden-Stars"));
            Assert.Same(stars.CompletedStarsSprite, stars.StarsImage.GetComponent<Image>().sprite);
            var clock = Find("Catacomb-Clock").GetComponent<StandItemController>();
            Assert.True(Completed("Catacomb-Clock"));
            Assert.Same(clock.CompletedClockSprite, clock.ClockImage.GetComponent<Image>().sprite);
            Assert.False(Completed("Catacomb-Stars") || Completed("View1-1"));
            // The saved scroll position is restored into the menu's scrollbar.
            Assert.Equal(0.4f, Find("MenuSlider").GetComponent<Scrollbar>().value, 4);

            Vector3 locked = Find("fuse02-1").transform.position;
            Host.Tap(locked.x, locked.y);
            Host.Run(0.5f);
            // A tap on a locked row leaves the menu in place.
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);

            Vector3 timed = clock.transform.position;
            Host.Tap(timed.x, timed.y);
            Host.Run(0.5f);
            Assert.Equal("Catacomb", SceneManager.GetActiveScene().name);
            // The completed clock item starts Catacomb on a timer and stores 120 in the timer
            // pref.
            Assert.Equal(120, PlayerPrefs.GetInt("timer"));
        }

        [Fact]
        public void TheSecondPassItemNeedsTwoPassesAndACompletionParticleShowsOnce()
        {
            PlayerPrefs.SetInt("MaxPlayedLevel", 4);
            PlayerPrefs.SetInt("FindGame3", 2);
            Host.OnScene("Menu", () => Menu.Build(2));
            Boot();
            Host.LoadScene(1);
            Host.Frame(2);
            Assert.True(Completed("Level01hidden-1") && Completed("Level01hidden-2"));
            Assert.True(Particle("Level01hidden-1") && Particle("Level01hidden-2"));

            // On a second load of the menu both items are still completed, but their particles are
            // off, so each particle appears only on the first view after completion.
            Host.LoadScene(1);
            Host.Frame(2);
            Assert.True(Completed("Level01hidden-1") && Completed("Level01hidden-2"));
            Assert.False(Particle("Level01hidden-1") || Particle("Level01hidden-2"));
        }

        /// <summary>A level's collection: rows without a level image (Level01hidden, Catacomb, fuse02), their splits, the paging buttons.</summary>
        private static void Collection()
        {
            GameObject canvas = StartScene.Canvas("EndScreen", 0);
            GameObject content = GuiPanel.Rect(canvas, "Collection").gameObject;
            StartScene.Child<Button>(canvas, "LeftButton");
            StartScene.Child<Button>(canvas, "RightButton");
            for (int i = 0; i < 3; i++)
            {
                var row = StartScene.Child<StandRowManager>(content, "Row" + i);
                // Each row takes the name of the level at index 2 + i, while levelIndex counts
                // from 0 within the collection.
                row.levelName = AppController.GetLevelNameByIndex(2 + i);
                row.levelIndex = i;
                row.split = GuiPanel.Rect(content, "Split" + i).gameObject;
            }
        }

        [Fact]
        public void CollectionRowsShowPlayedLevelsScrollToTheActiveOneAndHideInPuzzles()
        {
            PlayerPrefs.SetInt("MaxPlayedLevel", 5);
            Host.OnScene("Catacomb", Collection);
            Host.OnScene("fuse02", Collection);
            Boot();
            Host.LoadScene("Catacomb");
            Host.Frame();
            Assert.NotNull(Find("Row0"));
            Assert.NotNull(Find("Row1"));
            // Only Row0 and Row1 survive for this progress; Row2 and its split are removed, and
            // Find returns a real null for them.
            Assert.Null(Find("Row2"));
            Assert.Null(Find("Split2"));
            // The collection content is moved to x = -845 to bring the active level's row into
            // view.
            Assert.Equal(-845f, ((RectTransform)Find("Collection").transform).anchoredPosition.x);

            Host.LoadScene("fuse02");
            Host.Frame();
            // The ?? chain relies on Find returning a real null for each missing object; every
            // row, split and paging button has been removed in this puzzle scene.
            Assert.Null(Find("Row0") ?? Find("Row1") ?? Find("Split0") ?? Find("LeftButton") ?? Find("RightButton"));
        }
    }
}
