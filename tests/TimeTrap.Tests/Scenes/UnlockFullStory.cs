// The "Open All" offer prefab (AppController.openAllDialogPrefab): UnlockFullStoryManager with its texts, Get-it and Continue buttons.
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class UnlockFullStory
    {
        public static GameObject Prefab()
        {
            var dialog = new GameObject("UnlockFullStory");
            dialog.AddComponent<Image>();
            var manager = dialog.AddComponent<UnlockFullStoryManager>();
            manager.titleText = StartScene.Child<Text>(dialog, "Title").gameObject;
            manager.description1Text = StartScene.Child<Text>(dialog, "Description1").gameObject;
            manager.description2Text = StartScene.Child<Text>(dialog, "Description2").gameObject;
            manager.description3Text = StartScene.Child<Text>(dialog, "Description3").gameObject;
            manager.description4Text = StartScene.Child<Text>(dialog, "Description4").gameObject;
            Button getIt = HintBonusPanel.Button(dialog, "GetIt");
            getIt.onClick.AddListener(manager.GetItButton);
            manager.getItButton = getIt.gameObject;
            HintBonusPanel.Button(dialog, "Continue").onClick.AddListener(manager.CountinueButton);
            return dialog;
        }
    }
}
