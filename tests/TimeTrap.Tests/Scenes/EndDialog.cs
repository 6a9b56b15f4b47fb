// The end-of-level dialog ("dialogWin") as a level scene holds it: inactive until the level ends.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static TimeTrap.Example.StartScene;

namespace TimeTrap.Tests.Scenes
{
    public static class EndDialog
    {
        /// <summary>EndScreenController with EndScreenResizer, stars, score, stars counter, six leaderboard rows,
        /// buttons, the collection stand and the seven-bubble tutorial panel; inactive, under parent if given.</summary>
        public static EndScreenController Build(GameObject parent = null)
        {
            // The root is named "DialogWin" and is built outside any canvas unless a parent is
            // passed.
            var dialog = new GameObject("DialogWin");
            // Passing false keeps the dialog's local layout instead of its world position under
            // the new parent.
            if (parent != null) dialog.transform.SetParent(parent.transform, false);
            var end = dialog.AddComponent<EndScreenController>();
            var resizer = dialog.AddComponent<EndScreenResizer>();
            resizer.Panel = Child<Image>(dialog, "Panel").gameObject;
            resizer.InterfaceGO = resizer.Panel;
            // The same Stars object serves both the controller, which puts the star sprite on it,
            // and the resizer.
            end.placeStar = resizer.Stars = Child<Image>(dialog, "Stars").gameObject;
            end.oneStar = Resources.Load<Sprite>("EndScreen/star1");
            end.twoStar = Resources.Load<Sprite>("EndScreen/star2");
            // The sprites for one, two and three stars are loaded from Resources; if a load finds
            // no sprite, the field is null.
            end.theerStar = Resources.Load<Sprite>("EndScreen/star3");
            end.scores = Child<Text>(dialog, "Score");
            resizer.Score = end.scores.gameObject;
            resizer.ScoreMessage = Child<Text>(dialog, "ScoreMessage").gameObject;

            var counter = Child<StarsCounterManager>(dialog, "StarsCounter");
            // Each digit is a 40 × 1300 image under the stars counter.
            counter.firstDigit = Digit(counter.gameObject, "First");
            counter.secondDigit = Digit(counter.gameObject, "Second");
            counter.thirdDigit = Digit(counter.gameObject, "Third");

            var board = Child<LeaderboardsManager>(dialog, "Leaderboard");
            // Each row adds one entry to each of the four lists in the same order, so index i in
            // every list belongs to row i; Rows depends on this.
            for (int i = 0; i < 6; i++)
            {
                GameObject row = Child<Image>(board.gameObject, "Row" + i).gameObject;
                board.rankTexts.Add(Child<Text>(row, "Rank"));
                board.nameTexts.Add(Child<Text>(row, "Name"));
                board.scoreTexts.Add(Child<Text>(row, "Score"));
                board.avatarImages.Add(Child<RawImage>(row, "Avatar"));
            }
            // The leaderboard starts hidden.
            board.gameObject.SetActive(false);
            resizer.Leaderboard = board.gameObject;

            resizer.ButtonReplay = Button(dialog, "Replay", end.Replay);
            resizer.ButtonNext = Button(dialog, "Next", end.Next);
            // The Menu button is created with a null click action.
            resizer.ButtonMenu = Button(dialog, "Menu", null);

            GameObject stand = Child<ScrollRect>(dialog, "Stand").gameObject;
            GameObject content = Child<Image>(stand, "Content").gameObject;
            // The ScrollRect's content is set so that the collection paging buttons move the same
            // Content object.
            stand.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            Button(dialog, "OpenStand", () => end.OpenStand(stand));
            Button(stand, "CloseStand", () => end.CloseStand(stand));
            Button(stand, "NextCollection", () => end.NextCollection(content));
            Button(stand, "PreviousCollection", () => end.PreviousCollection(content));
            // The stand stays hidden until OpenStand is clicked.
            stand.SetActive(false);
            Button(dialog, "Help", end.HelpButton);

            var info = Child<InfoPanelManager>(dialog, "InfoPanel");
            Button(info.gameObject, "NextBubble", info.NextBubble);
            // Seven bubbles are created, each with a fade component and each inactive, and all are
            // kept in the info panel's list in order.
            for (int i = 0; i < 7; i++)
            {
                GameObject bubble = Child<CanvasGroup>(info.gameObject, "Bubble" + i).gameObject;
                bubble.AddComponent<PanelFadeAnimationScript>();
                bubble.SetActive(false);
                info.infoBubbles.Add(bubble);
            }
            info.gameObject.SetActive(false);
            end.infoPanel = info.gameObject;

            // The whole dialog is returned inactive, which the level tests check before the level
            // ends.
            dialog.SetActive(false);
            return end;
        }

        /// <summary>The six leaderboard rows as "rank name score".</summary>
        public static string[] Rows(EndScreenController end)
        {
            var board = end.GetComponent<EndScreenResizer>().Leaderboard.GetComponent<LeaderboardsManager>();
            // This reads indices 0 to 5, so it expects the six rows that Build creates.
            return Enumerable.Range(0, 6).Select(i => board.rankTexts[i].text + " " + board.nameTexts[i].text + " " + board.scoreTexts[i].text).ToArray();
        }

        private static GameObject Digit(GameObject parent, string name)
        {
            var digit = Child<Image>(parent, name);
            ((RectTransform)digit.transform).sizeDelta = new Vector2(40, 1300);
            return digit.gameObject;
        }

        /// <summary>
        /// Every button is placed at the zero position under its parent.
        /// </summary>
        private static GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick) =>
            ShopDialog.Button(parent, name, Vector2.zero, onClick);
    }
}
