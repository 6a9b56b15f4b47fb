/*
 * Plays the tile-turning puzzle. BuildLevel recreates the level: a 400 × 400 board of four 200 ×
 * 200 tiles, each turning on a click through PuzzlePush, with a game logic object, the GUI panel
 * texts and an inactive win dialog. LoadLevel registers that builder under the scene name, boots,
 * loads the scene and returns GameLogicPuzzle.Instance two frames later. Tests turn tiles with
 * taps until they stand upright and check the per-tile counters, the win text, the dialog, the
 * stars and how the board is sized for different screens.
 */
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
    public class PuzzleTests : Game
    {
        private const string Level = "office_011_pazzl";
        private const int BuildIndex = 9;

        /// <summary>The tile puzzle level as its scene holds it: a board "Items" of four square tiles "1".."4" that turn on a tap,
        /// fitted above the GuiPanel; the win dialog on "DialogCanvas".</summary>
        private static void BuildLevel()
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("LanguageController").AddComponent<LanguageController>();
            var logic = new GameObject("GameController").AddComponent<GameLogicPuzzle>();

            GameObject canvas = StartScene.Canvas("LevelCanvas", 0);
            // A reference resolution equal to the screen keeps canvas units and the screen sizes
            // used in the asserts on the same scale.
            canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);
            RectTransform panel = GuiPanel.Stretch(GuiPanel.Rect(canvas, "LevelPanel"));
            logic.items = GuiPanel.Rect(panel.gameObject, "Items").gameObject;
            ((RectTransform)logic.items.transform).sizeDelta = new Vector2(400, 400);
            logic.items.AddComponent<PuzzleResiser>();
            for (int i = 0; i < 4; i++)
            {
                Image tile = StartScene.Child<Image>(logic.items, (i + 1).ToString());
                tile.rectTransform.sizeDelta = new Vector2(200, 200);
                // The tiles form a 2 × 2 grid centred on the board: (-100, -100), (100, -100),
                // (-100, 100) and (100, 100).
                tile.rectTransform.anchoredPosition = new Vector2(i % 2 * 200 - 100, i / 2 * 200 - 100);
                tile.gameObject.AddComponent<CanvasGroup>();
                var pick = tile.gameObject.AddComponent<PuzzlePick>();
                tile.gameObject.AddComponent<Button>().onClick.AddListener(pick.PuzzlePush);
                logic.allActiveItems.Add(tile.gameObject);
            }

            GUIPanelResizer gui = GuiPanel.Build(panel.gameObject);
            logic.findText = gui.TextPanel.transform.Find("TextPanel").GetComponent<Text>();
            // The time Text is set through Inspector.Set under the name "time", not through a
            // direct assignment.
            Inspector.Set(logic, "time", gui.CentralPart.transform.Find("holder/Score").GetComponent<Text>());
            logic.dialogWin = EndDialog.Build(StartScene.Canvas("DialogCanvas", 10)).gameObject;

            FindLevel.Events();
        }

        private static GameLogicPuzzle LoadLevel(string level = Level)
        {
            // The default scene name and "snakesafe" both use the same builder.
            Host.OnScene(level, BuildLevel);
            Boot();
            Host.LoadScene(level);
            Host.Frame(2);
            return GameLogicPuzzle.Instance;
        }

        /// <summary>Taps the tile and lets its turn finish.</summary>
        private static void Turn(GameObject tile, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                // The tap lands inside the tile, away from its centre, and a full second passes so
                // that the turn finishes before the next tap.
                Host.Tap(tile.transform.position.x + 30, tile.transform.position.y - 20);
                Host.Run(1f);
            }
        }

        /// <summary>
        /// Each turn adds 90° to z, so an angle of 90 needs (360 − 90) / 90 = 3 turns, 270 needs 1
        /// turn and 0 needs 4 % 4 = 0 turns.
        /// </summary>
        private static int TurnsToUpright(GameObject tile) => Mathf.RoundToInt(360 - tile.transform.eulerAngles.z) / 90 % 4;

        [Fact]
        public void TurningEveryTileUprightWinsTheLevelAndWritesStars()
        {
            GameLogicPuzzle logic = LoadLevel();
            Assert.Equal("Solve the puzzle", logic.findText.text);
            // No tile starts upright.
            Assert.All(logic.allActiveItems, t => Assert.Contains(Mathf.RoundToInt(t.transform.eulerAngles.z), new[] { 90, 180, 270 }));
            var board = (RectTransform)logic.items.transform;
            float panelTop = ((RectTransform)board.parent).anchorMin.y;
            Assert.True(panelTop > 0);
            // panelTop is the GUI panel's top as a fraction of the screen, so the board's height
            // fills exactly the screen above it.
            Assert.Equal(Screen.height * (1 - panelTop), board.sizeDelta.y, 2);

            foreach (GameObject tile in logic.allActiveItems)
                Turn(tile, TurnsToUpright(tile));

            Assert.Equal("Well done!", logic.findText.text);
            // Once the puzzle is won, the tiles stop taking raycasts, so further taps cannot turn
            // them back.
            Assert.All(logic.allActiveItems, t => Assert.False(t.GetComponent<CanvasGroup>().blocksRaycasts));
            Assert.False(logic.dialogWin.activeSelf);
            int rateCount = AppController.Instance.PlayedLevelsRateCount;
            // The dialog opens 2 s after the win, and the rate counter goes up by one at that
            // point.
            Host.Run(2f);
            Assert.True(logic.dialogWin.activeSelf);
            Assert.Equal(rateCount + 1, AppController.Instance.PlayedLevelsRateCount);
            Assert.Equal(3, AppController.GetStarsForLevel(BuildIndex));
            Assert.Equal(3, PlayerPrefs.GetInt("starsCount"));
        }

        [Theory]
        [InlineData(1600, 1000, 200, 1.475f)] // 5 inches high: between the 3-inch (2.0) and 7-inch (0.95) sizes
        [InlineData(1920, 1200, 150, 0.95f)] // 8 inches high: past the 7-inch end, the board keeps its smallest size
        public void TheSnakeSafeBoardFitsTheScreenHeightInInches(int width, int height, float dpi, float share)
        {
            Host.SetScreen(width, height, dpi);
            GameLogicPuzzle logic = LoadLevel("snakesafe");
            var board = (RectTransform)logic.items.transform;
            float panelTop = ((RectTransform)board.parent).anchorMin.y;
            // At 5 inches the share is 2.0 + (5 − 3) / (7 − 3) × (0.95 − 2.0) = 1.475; beyond 7
            // inches it stays at 0.95.
            Assert.Equal(Screen.height * (1 - panelTop) * share, board.sizeDelta.y, 2);
        }

        [Fact]
        public void ATileCountsOnlyWhileItStandsUpright()
        {
            GameLogicPuzzle logic = LoadLevel();
            GameObject first = logic.allActiveItems[0];
            Turn(first, TurnsToUpright(first));
            // puzzlesRot holds 1 for an upright tile and returns to 0 as soon as that tile turns
            // away.
            Assert.Equal(1, logic.puzzlesRot[0]);
            Turn(first);
            Assert.Equal(90, Mathf.RoundToInt(first.transform.eulerAngles.z));
            Assert.Equal(0, logic.puzzlesRot[0]);

            foreach (GameObject tile in logic.allActiveItems.Skip(1))
                Turn(tile, TurnsToUpright(tile));
            // Even after the three other tiles are upright and 3 s have passed, a single tilted
            // tile keeps the level unsolved and clickable.
            Host.Run(3f);
            Assert.Equal(new[] { 0, 1, 1, 1 }, logic.puzzlesRot);
            Assert.Equal("Solve the puzzle", logic.findText.text);
            Assert.False(logic.dialogWin.activeSelf);
            Assert.True(first.GetComponent<CanvasGroup>().blocksRaycasts);

            // Three more turns take the first tile from 90 through 180 and 270 back to upright,
            // which wins.
            Turn(first, 3);
            Assert.Equal("Well done!", logic.findText.text);
        }
    }
}
