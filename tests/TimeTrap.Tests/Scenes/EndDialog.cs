// Scene part: the end-of-level dialog (EndScreenController, EndScreenResizer), inactive until the level ends, as a level holds it.
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class EndDialog
    {
        /// <summary>
        /// Builds the inactive "EndDialog" under parent: the star place and sprites, the score text, the stars counter
        /// (StarsCounterManager), the leaderboard (LeaderboardsManager, six rows), the info panel (InfoPanelManager,
        /// inactive, seven bubbles) and the replay, next and menu buttons.
        /// </summary>
        public static EndScreenController Build(GameObject parent)
        {
            GameObject dialog = GuiPanel.Art(parent, "EndDialog");
            var end = dialog.AddComponent<EndScreenController>();
            var resizer = dialog.AddComponent<EndScreenResizer>();
            resizer.Panel = dialog;
            end.placeStar = resizer.Stars = GuiPanel.Art(dialog, "Stars");
            end.oneStar = Resources.Load<Sprite>("oneStar");
            end.twoStar = Resources.Load<Sprite>("twoStar");
            end.theerStar = Resources.Load<Sprite>("theerStar");
            end.scores = StartScene.Child<Text>(dialog, "Score");
            resizer.Score = end.scores.gameObject;

            var counter = GuiPanel.Rect(dialog, "StarsCounter").gameObject.AddComponent<StarsCounterManager>();
            counter.firstDigit = GuiPanel.Art(counter.gameObject, "FirstDigit");
            counter.secondDigit = GuiPanel.Art(counter.gameObject, "SecondDigit");
            counter.thirdDigit = GuiPanel.Art(counter.gameObject, "ThirdDigit");

            resizer.Leaderboard = GuiPanel.Rect(dialog, "Leaderboard").gameObject;
            var board = resizer.Leaderboard.AddComponent<LeaderboardsManager>();
            for (int i = 0; i < 6; i++)
            {
                GameObject row = GuiPanel.Rect(resizer.Leaderboard, "Row" + i).gameObject;
                board.rankTexts.Add(StartScene.Child<Text>(row, "Rank"));
                board.nameTexts.Add(StartScene.Child<Text>(row, "Name"));
                board.scoreTexts.Add(StartScene.Child<Text>(row, "Score"));
                board.avatarImages.Add(StartScene.Child<RawImage>(row, "Avatar"));
            }
            resizer.Leaderboard.SetActive(false);

            end.infoPanel = GuiPanel.Art(dialog, "InfoPanel");
            var info = end.infoPanel.AddComponent<InfoPanelManager>();
            GameObject next = GuiPanel.Art(end.infoPanel, "NextBubble");
            next.AddComponent<Button>().onClick.AddListener(info.NextBubble);
            for (int i = 0; i < 7; i++)
            {
                GameObject bubble = GuiPanel.Art(end.infoPanel, "Bubble" + i);
                bubble.AddComponent<CanvasGroup>();
                bubble.AddComponent<PanelFadeAnimationScript>();
                bubble.SetActive(false);
                info.infoBubbles.Add(bubble);
            }
            end.infoPanel.SetActive(false);

            resizer.ButtonReplay = GuiPanel.Art(dialog, "Replay");
            resizer.ButtonReplay.AddComponent<Button>().onClick.AddListener(end.Replay);
            resizer.ButtonNext = GuiPanel.Art(dialog, "Next");
            resizer.ButtonNext.AddComponent<Button>().onClick.AddListener(end.Next);
            resizer.ButtonMenu = GuiPanel.Art(dialog, "Menu");
            resizer.ButtonMenu.AddComponent<Button>().onClick.AddListener(() => GameButtonsPanel.Instance.MenuButtonClickAfterLevelEnd());
            dialog.SetActive(false);
            return end;
        }
    }
}
