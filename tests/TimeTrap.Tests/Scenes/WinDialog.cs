// The level's end-of-level dialog as a scene holds it (inactive until the level ends): EndScreenController
// with EndScreenResizer and its leaderboard rows, the stars place, the score text, the stars counter and the end-screen tutorial panel.
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class WinDialog
    {
        public static GameObject Build(GameObject parent)
        {
            var dialog = StartScene.Child<Image>(parent, "EndScreen").gameObject;
            dialog.SetActive(false);
            var end = dialog.AddComponent<EndScreenController>();
            var resizer = dialog.AddComponent<EndScreenResizer>();
            resizer.Leaderboard = Node(dialog, "Leaderboard");
            var board = resizer.Leaderboard.AddComponent<LeaderboardsManager>();
            for (int i = 0; i < 6; i++)
            {
                board.rankTexts.Add(StartScene.Child<Text>(resizer.Leaderboard, "Rank" + i));
                board.nameTexts.Add(StartScene.Child<Text>(resizer.Leaderboard, "Name" + i));
                board.scoreTexts.Add(StartScene.Child<Text>(resizer.Leaderboard, "Score" + i));
                board.avatarImages.Add(StartScene.Child<RawImage>(resizer.Leaderboard, "Avatar" + i));
            }
            resizer.Leaderboard.SetActive(false);
            end.placeStar = StartScene.Child<Image>(dialog, "Stars").gameObject;
            end.scores = StartScene.Child<Text>(dialog, "Score");
            var counter = StartScene.Child<StarsCounterManager>(dialog, "StarsCounter");
            counter.firstDigit = Node(counter.gameObject, "1");
            counter.secondDigit = Node(counter.gameObject, "2");
            counter.thirdDigit = Node(counter.gameObject, "3");
            var info = StartScene.Child<InfoPanelManager>(dialog, "InfoPanel");
            StartScene.Child<Button>(info.gameObject, "Next").onClick.AddListener(info.NextBubble);
            info.gameObject.SetActive(false);
            end.infoPanel = info.gameObject;
            return dialog;
        }

        public static GameObject Node(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
