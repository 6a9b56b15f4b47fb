// A level's GUI as the level scenes hold it: "DialogCanvas" with the "Shop" and the recharge/video "Dialog" (DialogResiser, OK at
// screen (468, 220)), "GuiPanel" with GameButtonsPanel (ShopGO, DialogGO, WallGO, activity indicator), "GameController", the EventSystem.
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
        public static void Register(int buildIndex) => Host.OnScene(StartScene.BuildList()[buildIndex], Build);

        public static void Build()
        {
            GameObject dialogs = StartScene.Canvas("DialogCanvas", 10);
            var panel = new GameObject("GuiPanel").AddComponent<GameButtonsPanel>();
            panel.ShopGO = ShopDialog.Build(dialogs.transform).gameObject;
            var dialog = panel.DialogGO = StartScene.Child<Image>(dialogs, "Dialog").gameObject;
            dialog.AddComponent<CanvasGroup>();
            dialog.AddComponent<PanelFadeAnimationScript>();
            var resiser = dialog.AddComponent<DialogResiser>();
            resiser.Text1 = StartScene.Child<Text>(dialog, "Text1").gameObject;
            resiser.Text2 = StartScene.Child<Text>(dialog, "Text2").gameObject;
            resiser.ButtonOk = ShopDialog.Button(dialog, "Ok", new Vector2(-100, -100), resiser.ButtonOkPressed);
            resiser.ButtonCancel = ShopDialog.Button(dialog, "Cancel", new Vector2(100, -100), resiser.ButtonCancelPressed);
            StartScene.Child<Text>(resiser.ButtonOk, "Text");
            StartScene.Child<Text>(resiser.ButtonCancel, "Text");
            panel.WallGO = StartScene.Child<Image>(dialogs, "Wall").gameObject;
            panel.activityIndicator = StartScene.Child<Image>(panel.gameObject, "ActivityIndicator").gameObject;
            dialog.SetActive(false);
            panel.WallGO.SetActive(false);
            panel.activityIndicator.SetActive(false);
            new GameObject("GameController");
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<ExtendedStandaloneInputModule>();
        }
    }
}
