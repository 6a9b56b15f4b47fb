/*
 * Builds a bare level scene that holds only the end dialog, then calls ScoreAndStarsCalculation
 * the way a finished level does. The tests check the score, stars, saved counters, leaderboard
 * rows, info bubbles, achievements and the collection stand. Level hooks the builder to a scene
 * name and loads it, and End activates the dialog and passes the level's result: seconds taken for
 * the time level, points found for the find level. Every test boots before calling End.
 */
using EngineHost;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class EndOfLevelTests : Game
    {
        // A level scene holding the end dialog; "fuse02" (5) is time-based (BaseScore 10000, BaseTime 60),
        // "Level01hidden" (3) a find level (BaseScore 14000, BaseTime 180, ItemScore 1000).
        private static EndScreenController Level(string name)
        {
            EndScreenController end = null;
            // The builder runs while the scene loads, and end is taken from inside the lambda so
            // it can be returned once LoadScene finishes.
            Host.OnScene(name, () => end = EndDialog.Build(StartScene.Canvas("Canvas", 0)));
            Host.LoadScene(name);
            return end;
        }

        // What a level's end does (SwitchController.OpenDialogWin, GameLogicPuzzle.GameEnd).
        private static EndScreenController End(string level, float value)
        {
            EndScreenController end = Level(level);
            end.gameObject.SetActive(true);
            EndScreenController.Instance.ScoreAndStarsCalculation(value);
            return end;
        }

        [Fact]
        public void TimeLevelEndGivesScoreStarsAndLeaderboardRows()
        {
            AppController app = Boot();
            // Kept so the test can check that the counter rises by exactly one.
            int played = app.nortevikPlayer.ScenesPlayedFromLastAD;
            EndScreenController end = End("fuse02", 15);

            // FindGame5 counts plays of build index 5, and the highest played level moves to the
            // next index, 6.
            Assert.Equal(1, PlayerPrefs.GetInt("FindGame5"));
            Assert.Equal(6, app.MaxPlayedLevel);
            // The cases fit score = 10000 x 60 / seconds, with seconds never under 5 and score
            // never under 10000; 15 s gives 40000.
            Assert.Equal("40000", end.scores.text);
            Assert.Equal(3, AppController.GetStarsForLevel(5));
            Assert.Equal(3, PlayerPrefs.GetInt("starsCount"));
            Assert.Equal(played + 1, app.nortevikPlayer.ScenesPlayedFromLastAD);
            Assert.True(end.GetComponent<EndScreenResizer>().Leaderboard.activeSelf);
            Assert.True(end.infoPanel.activeSelf);

            // After 3.5 s the star animation has settled on the three-star sprite.
            Host.Run(3.5f);
            Assert.Same(end.theerStar, end.placeStar.GetComponent<Image>().sprite);
            Assert.Equal(3, end.GetComponentInChildren<StarsCounterManager>().starsCount);
            // Six rows, with the player first and the others blank.
            Assert.Equal(new[] { "1 You 40000", "  ", "  ", "  ", "  ", "  " }, EndDialog.Rows(end));
        }

        [Theory]
        [InlineData(2, 120000, 3)]   // never faster than the 5 s mark
        [InlineData(19, 31578, 3)]   // under a third of BaseTime
        [InlineData(20, 30000, 2)]   // under half
        [InlineData(30, 20000, 1)]
        [InlineData(90, 10000, 1)]   // slower than BaseTime: BaseScore
        public void TimeLevelStarsByThirdAndHalfOfBaseTime(float seconds, int score, int stars)
        {
            Boot();
            EndScreenController end = End("fuse02", seconds);
            Assert.Equal(score, end.score);
            Assert.Equal(stars, AppController.GetStarsForLevel(5));
            Host.Run(3.5f);
            Assert.Equal(stars, end.GetComponentInChildren<StarsCounterManager>().starsCount);
        }

        [Theory]
        [InlineData(40100, 3)]   // above 2.75 x 1.3 x 14000 = 50050 with the 10000 time bonus
        [InlineData(40000, 2)]
        [InlineData(15500, 2)]   // above 1.4 x 1.3 x 14000 = 25480
        [InlineData(15400, 1)]
        public void FindLevelStarsByScoreAgainstBaseScore(float found, int stars)
        {
            Boot();
            EndScreenController end = End("Level01hidden", found);
            // The score adds the 10000 time bonus to the points found; 40100 gives 50100, just
            // over the three-star line.
            Assert.Equal((int)found + 10000, end.score);
            Assert.Equal(stars, AppController.GetStarsForLevel(3));
        }

        [Fact]
        public void ReplayKeepsTheBestStarsAndCountsEveryPlay()
        {
            AppController app = Boot();
            End("fuse02", 15);
            // 50 s is slower than half of BaseTime, so this second play earns one star.
            End("fuse02", 50);
            Assert.Equal(3, AppController.GetStarsForLevel(5));
            // The total adds every play's stars, 3 + 1, while the level keeps its best, 3, and is
            // counted once toward the three-star levels.
            Assert.Equal(4, PlayerPrefs.GetInt("starsCount"));
            Assert.Equal(2, PlayerPrefs.GetInt("FindGame5"));
            Assert.Equal(1, app.AchivMaxStarsLevels);
        }

        [Fact]
        public void LevelWithoutLeaderboardReportsNoScore()
        {
            Boot();
            EndScreenController end = End("View1", 90);   // build index 2 has no leaderboard id
            Host.Run(1f);
            // Each of the rows stays blank.
            Assert.All(EndDialog.Rows(end), row => Assert.Equal("  ", row));
        }

        [Fact]
        public void FirstEndScreenTeachesSevenBubblesAndHelpThenFive()
        {
            Boot();
            EndScreenController end = End("fuse02", 15);
            var info = end.infoPanel.GetComponent<InfoPanelManager>();
            // The first end screen shows 7 bubbles and records that it has been shown.
            Assert.Equal(7, Bubbles(info));
            Assert.True(PlayerPrefs.HasKey("endscreenInfoPanelShown"));

            // Help plays the panel again with 5 bubbles, and the panel closes afterwards.
            end.HelpButton();
            Assert.Equal(5, Bubbles(info));
            Assert.False(end.infoPanel.activeSelf);
        }

        // Taps "next" on each bubble shown, until the panel closes.
        private static int Bubbles(InfoPanelManager info)
        {
            int shown = 0;
            // The cap of 7 stops a panel that never closes from looping forever; each step waits
            // 0.3 s for the bubble to appear and 0.3 s after NextBubble.
            for (; info.gameObject.activeSelf && shown < 7; shown++)
            {
                Host.Run(0.3f);
                Assert.True(info.infoBubbles[shown].activeSelf);
                info.NextBubble();
                Host.Run(0.3f);
            }
            return shown;
        }

        [Fact]
        public void AchievementsUnlockByTheirCountersAndAreRemembered()
        {
            AppController app = Boot();
            // With these preset counters, one three-star find level unlocks beginner, superman and
            // calm but not sniper or winner; unlocks are kept as PlayerPrefs keys.
            app.AchivMaxStarsLevels = 9;
            app.AchivLevelsWithoutHint = 5;
            app.AchivLevelsWithoutBlackScreen = 14;
            End("Level01hidden", 40100);   // build index 3, a tenth level with three stars
            Host.Run(0.5f);
            Assert.True(PlayerPrefs.HasKey("AchievementBeginnerUnlocked"));
            Assert.True(PlayerPrefs.HasKey("Achiv_" + GPGSIds.achievement_superman));
            Assert.True(PlayerPrefs.HasKey("Achiv_" + GPGSIds.achievement_calm));
            Assert.False(PlayerPrefs.HasKey("Achiv_" + GPGSIds.achievement_sniper));
            Assert.False(PlayerPrefs.HasKey("AchievementWinnerUnlocked"));
        }

        [Fact]
        public void CollectionStandPagesBy845Pixels()
        {
            Boot();
            EndScreenController end = End("fuse02", 15);
            GameObject stand = end.transform.Find("Stand").gameObject;
            GameObject content = stand.transform.Find("Content").gameObject;
            var rect = (RectTransform)content.transform;
            end.OpenStand(stand);
            end.NextCollection(content);
            end.NextCollection(content);
            // Two Next steps of 845 each from 0 give -1690.
            Assert.Equal(-1690f, rect.anchoredPosition.x);
            rect.anchoredPosition = new Vector2(-1200f, 0f);   // dragged between pages
            // From -1200, between pages, Previous goes to the page boundary at -845 rather than to
            // -1200 + 845 = -355.
            end.PreviousCollection(content);
            Assert.Equal(-845f, rect.anchoredPosition.x);
            Assert.True(stand.activeSelf);
            end.CloseStand(stand);
            Assert.False(stand.activeSelf);
        }
    }
}
