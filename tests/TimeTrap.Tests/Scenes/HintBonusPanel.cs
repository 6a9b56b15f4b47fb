// The hint-bonus dialog prefab (AppController.hintBonusPanelPrefab): HintBonusPanelManager with its texts, icon and buttons.
using System.Linq;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class HintBonusPanel
    {
        public static GameObject Prefab()
        {
            var dialog = new GameObject("HintBonusPanel");
            dialog.AddComponent<Image>();
            var manager = dialog.AddComponent<HintBonusPanelManager>();
            manager.titleText = StartScene.Child<Text>(dialog, "Title").gameObject;
            manager.description1Text = StartScene.Child<Text>(dialog, "Description1").gameObject;
            manager.iconImage = StartScene.Child<Image>(dialog, "Icon").gameObject;
            manager.iconSprites = Enumerable.Range(0, 13).Select(i => Resources.Load<Sprite>("Images/CrossPromo/icon" + i)).ToArray();
            Button(dialog, "Download").onClick.AddListener(manager.DownloadButton);
            Button(dialog, "Close").onClick.AddListener(manager.CloseButton);
            return dialog;
        }

        internal static Button Button(GameObject parent, string name)
        {
            var button = StartScene.Child<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            StartScene.Child<Text>(button.gameObject, "Text");
            return button;
        }
    }
}
