// Scene part: the in-level bottom panel "GuiPanel" (GameButtonsPanel, GUIPanelResizer) on its canvas, and its dialogs, as a level holds them.
using EngineHost;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class GuiPanel
    {
        /// <summary>
        /// Builds "GUICanvas" with "GuiPanel": left, central and right parts, scope and hint buttons, the menu button,
        /// the popup menu (PopupMenuPanelResizer), "RepositoryPanel" (RepositoryCatcher), the task panel whose child
        /// "TextPanel" holds TextPanelWorker with its TextPrefab (TaskObjectScript), the score holder (inactive) and the
        /// photo hint background and the activity indicator (inactive). levelPanel is the level's scroll view (under a
        /// CanvasScaler) the panel fits.
        /// </summary>
        public static GUIPanelResizer Build(GameObject levelPanel)
        {
            GameObject canvas = StartScene.Canvas("GUICanvas", 1);
            var panel = Rect(canvas, "GuiPanel");
            panel.anchorMin = Vector2.zero;
            panel.anchorMax = Vector2.right;
            panel.pivot = new Vector2(0.5f, 0f);
            panel.sizeDelta = new Vector2(0, 160);
            GameObject gui = panel.gameObject;
            var buttons = gui.AddComponent<GameButtonsPanel>();
            var resizer = gui.AddComponent<GUIPanelResizer>();

            resizer.LevelPanel = levelPanel;
            resizer.LeftPart = Art(gui, "LeftPart");
            resizer.CentralPart = Art(gui, "CentralPart");
            resizer.RightPart = Art(gui, "RightPart");
            resizer.ScopeButton = Art(resizer.LeftPart, "ScopeButton");
            resizer.ScopeButton.AddComponent<Button>().onClick.AddListener(buttons.OnButtonClickScope);
            StartScene.Child<Text>(resizer.ScopeButton, "Count");
            resizer.MenuButton = Art(resizer.LeftPart, "MenuButton");
            resizer.MenuButton.AddComponent<Button>().onClick.AddListener(buttons.Menu);
            resizer.HintButton = Art(resizer.RightPart, "Hint");
            resizer.HintButton.AddComponent<Button>().onClick.AddListener(buttons.Hits);
            buttons.timer = StartScene.Child<Text>(resizer.HintButton, "timer");
            buttons.timer.gameObject.SetActive(false);
            buttons.rewardImage = Art(resizer.HintButton, "rewardImage");
            buttons.rewardImage.SetActive(false);
            Inspector.Set(buttons, "_btnHint", resizer.HintButton);
            resizer.TimerAnimation = Art(resizer.RightPart, "TimerAnimation");

            resizer.PopupMenuPanel = buttons.scrollMenu = Art(gui, "PopupMenuPanel");
            resizer.PopupMenuPanel.AddComponent<PopupMenuPanelResizer>().Panel = resizer.PopupMenuPanel;
            Art(resizer.PopupMenuPanel, "Replay").AddComponent<Button>().onClick.AddListener(buttons.Replay);
            Art(resizer.PopupMenuPanel, "Next").AddComponent<Button>().onClick.AddListener(buttons.Next);

            resizer.RepositoryPanel = Rect(resizer.CentralPart, "RepositoryPanel").gameObject;
            resizer.RepositoryPanel.AddComponent<RepositoryCatcher>();
            resizer.TextPanel = Rect(resizer.CentralPart, "TaskPanel").gameObject;
            var text = Stretch(Rect(resizer.TextPanel, "TextPanel"));
            text.gameObject.AddComponent<Text>().enabled = false;
            text.gameObject.AddComponent<TextPanelWorker>().TextPrefab = Host.Prefab(WordPrefab);

            GameObject holder = Rect(resizer.CentralPart, "holder").gameObject;
            StartScene.Child<Text>(holder, "Score");
            StartScene.Child<Text>(holder, "Multi");
            StartScene.Child<Image>(holder, "TimerBar");
            holder.SetActive(false);

            buttons.photoHintBG = Art(canvas, "PhotoHintBG");
            Art(buttons.photoHintBG, "Frame");
            Art(buttons.photoHintBG, "Item");
            buttons.photoHintBG.SetActive(false);
            Inspector.Set(buttons, "prefabOval", Host.Prefab(() => Art(null, "Oval")));
            buttons.activityIndicator = Rect(gui, "ActivityIndicator").gameObject;
            buttons.activityIndicator.SetActive(false);
            return resizer;
        }

        /// <summary>"DialogCanvas" with the panel's dialogs (inactive): the "Shop" (Scenes/ShopDialog), the recharge/video
        /// "Dialog" (DialogResiser, OK at screen (468, 220)) and the "Wall"; returns the canvas.</summary>
        public static GameObject Dialogs(GameButtonsPanel panel)
        {
            GameObject dialogs = StartScene.Canvas("DialogCanvas", 10);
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
            dialog.SetActive(false);
            panel.WallGO.SetActive(false);
            return dialogs;
        }

        /// <summary>A task word: TaskObjectScript with its text, button and highlight.</summary>
        public static GameObject WordPrefab()
        {
            var word = new GameObject("Word");
            var task = word.AddComponent<TaskObjectScript>();
            task.ButtonObject = word;
            word.AddComponent<Button>().onClick.AddListener(task.TaskTextPressed);
            task.TextObject = StartScene.Child<Text>(word, "Text").gameObject;
            task.HighlightObject = StartScene.Child<Image>(word, "Highlight").gameObject;
            return word;
        }

        /// <summary>A child with an Image showing blank art named after it (the stand-in's placeholder).</summary>
        public static GameObject Art(GameObject parent, string name)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.AddComponent<Image>().sprite = Resources.Load<Sprite>(name);
            return go;
        }

        /// <summary>A plain child object (every object has a RectTransform).</summary>
        public static RectTransform Rect(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return (RectTransform)go.transform;
        }

        public static RectTransform Stretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return rect;
        }
    }
}
