/*
 * Checks the rate dialog that the app shows after every sixth finished level. LevelsEnd repeats
 * what a level's end does, and the dialog's buttons are hit by tapping points to the left and
 * right of (568, 320). Rate marks the game as rated and opens the store page; Later only closes
 * the dialog. Once the game is rated the dialog never returns, and the counter then stops being
 * reset.
 */
using System.Linq;
using EngineHost;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class RateTests : Game
    {
        // What each level's end does (SwitchController, GameLogicPuzzle, EndGame).
        private static void LevelsEnd(AppController app, int levels)
        {
            for (int i = 0; i < levels; i++)
            {
                app.PlayedLevelsRateCount++;
                app.CheckRateDialog();
            }
        }

        /// <summary>
        /// Finds the child at the path and returns the text of the first Text in or under it.
        /// </summary>
        private static string Label(GameObject dialog, string path) => dialog.transform.Find(path).GetComponentInChildren<Text>().text;

        [Fact]
        public void RateDialogOpensAfterSixLevelsAndRateOpensTheStorePage()
        {
            AppController app = Boot();
            LevelsEnd(app, 5);
            // After five levels there is no dialog yet; the sixth one opens it.
            Assert.Null(GameObject.Find("RateDialog"));
            LevelsEnd(app, 1);
            GameObject dialog = GameObject.Find("DialogCanvas/RateDialog");
            Assert.Equal("Do you like Time Trap?", Label(dialog, "Panel/Header"));
            Assert.StartsWith("If you enjoy Time Trap", Label(dialog, "Panel/Text"));
            Assert.Equal("Rate now", Label(dialog, "Panel/Rate"));
            Assert.Equal("Later", Label(dialog, "Panel/Later"));
            // Opening the dialog resets the counter to zero.
            Assert.Equal(0, app.PlayedLevelsRateCount);

            Host.Run(0.5f);
            // The dialog has faded in fully before the button tap.
            Assert.Equal(1f, dialog.GetComponent<CanvasGroup>().alpha);
            Host.Tap(568 - 120, 320 - 100);
            Assert.Equal(1, app.PlayerRatedGame);
            Assert.Equal(new[] { "market://details?id=com.zenvozo.timetrap" }, Host.OpenedUrls.ToArray());
            Host.Run(0.6f);
            // The dialog fades out and is deactivated within 0.6 s.
            Assert.False(dialog.activeSelf);
        }

        [Fact]
        public void LaterLeavesTheGameUnratedAndRatedNeverAsksAgain()
        {
            AppController app = Boot();
            LevelsEnd(app, 6);
            Host.Run(0.5f);
            // The point right of (568, 320) is the Later button.
            Host.Tap(568 + 120, 320 - 100);
            Host.Run(0.6f);
            Assert.Null(GameObject.Find("RateDialog"));
            Assert.Equal(0, app.PlayerRatedGame);
            Assert.Empty(Host.OpenedUrls);

            LevelsEnd(app, 6);
            Host.Run(0.5f);
            Host.Tap(568 - 120, 320 - 100);
            Host.Run(0.6f);
            LevelsEnd(app, 6);
            Assert.Null(GameObject.Find("RateDialog"));
            // With the game rated, six more levels show no dialog and the counter stays at 6
            // because nothing resets it.
            Assert.Equal(6, app.PlayedLevelsRateCount);
        }
    }
}
