// A level's GUI as the level scenes hold it: "DialogCanvas" with the "Shop" and the hint/video "Dialog" (DialogResiser),
// "GuiPanel" with GameButtonsPanel (ShopGO, DialogGO, WallGO, activity indicator), "GameController" and the EventSystem.
using EngineHost;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class LevelGui
    {
        /// <summary>Makes the level at this build index hold the GUI.</summary>
        public static void Register(int buildIndex) =>
            Host.OnScene(StartScene.BuildList()[buildIndex], Build);

        public static void Build()
        {
            GameObject dialogs = StartScene.Canvas("DialogCanvas", 10);
            var shop = ShopDialog.Build(dialogs.transform);
            var panel = new GameObject("GuiPanel").AddComponent<GameButtonsPanel>();
            panel.ShopGO = shop.gameObject;
            panel.DialogGO = VideoDialog(dialogs);
            panel.WallGO = StartScene.Child<Image>(dialogs, "Wall").gameObject;
            panel.WallGO.SetActive(false);
            panel.activityIndicator = StartScene.Child<Image>(panel.gameObject, "ActivityIndicator").gameObject;
            panel.activityIndicator.SetActive(false);
            new GameObject("GameController");
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<ExtendedStandaloneInputModule>();
        }

        /// <summary>The recharge / watch-a-video dialog; its OK button is at screen (468, 220).</summary>
        private static GameObject VideoDialog(GameObject canvas)
        {
            var dialog = StartScene.Child<Image>(canvas, "Dialog").gameObject;
            dialog.AddComponent<CanvasGroup>();
            dialog.AddComponent<PanelFadeAnimationScript>();
            var resiser = dialog.AddComponent<DialogResiser>();
            resiser.Text1 = StartScene.Child<Text>(dialog, "Text1").gameObject;
            resiser.Text2 = StartScene.Child<Text>(dialog, "Text2").gameObject;
            resiser.ButtonOk = ShopDialog.Button(dialog, "Ok", new Vector2(-100, -100), resiser.ButtonOkPressed);
            resiser.ButtonCancel = ShopDialog.Button(dialog, "Cancel", new Vector2(100, -100), resiser.ButtonCancelPressed);
            StartScene.Child<Text>(resiser.ButtonOk, "Text");
            StartScene.Child<Text>(resiser.ButtonCancel, "Text");
            dialog.SetActive(false);
            return dialog;
        }
    }
}
