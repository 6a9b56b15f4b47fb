// A find level as its scene holds it: GameController (GameLogicFind), LevelCanvas with Items, "GuiPanel" (GameButtonsPanel,
// GUIPanelResizer, the pop-up menu, the photo hint), the task TextPanel, DialogCanvas with "Dialog" (DialogResiser) and "Shop".
using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static TimeTrap.Example.StartScene;

namespace TimeTrap.Tests.Scenes
{
    public static class HintLevel
    {
        private static readonly string[] ItemNames = { "key", "cup", "lamp" };

        /// <summary>Registers the builder for a level scene; a next-step scene (nextStep) has TransitionNext with its Next arrow;
        /// `tutorial` adds the hint tutorial ("HintInfoPanel").</summary>
        public static void Register(string scene, bool nextStep = false, bool tutorial = false) =>
            Host.OnScene(scene, () => Build(nextStep, tutorial));

        public static void Build(bool nextStep, bool tutorial)
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<ExtendedStandaloneInputModule>();

            GameObject level = Canvas("LevelCanvas", 0);
            var bg = Child<Image>(level, "BG");
            bg.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
            level.AddComponent<ScrollRect>().content = bg.rectTransform;
            var items = Node(bg.gameObject, "Items");
            ((RectTransform)items.transform).anchorMin = Vector2.zero;
            ((RectTransform)items.transform).anchorMax = Vector2.one;
            ((RectTransform)items.transform).sizeDelta = Vector2.zero;
            var found = new List<GameObject>();
            for (int i = 0; i < ItemNames.Length; i++)
            {
                var image = Child<Image>(items, ItemNames[i]);
                image.sprite = Resources.Load<Sprite>("Items/" + ItemNames[i]);
                image.rectTransform.anchorMin = image.rectTransform.anchorMax = new Vector2(0.2f + 0.3f * i, 0.6f);
                image.gameObject.AddComponent<CanvasGroup>();
                var pick = image.gameObject.AddComponent<PickItem>();
                image.gameObject.AddComponent<Button>().onClick.AddListener(pick.Pick);
                found.Add(image.gameObject);
            }

            GameObject gui = Canvas("GuiCanvas", 1);
            // The panel and its pop-up menu are laid out in screen pixels from the bottom-left corner.
            var panelGO = Node(gui, "GuiPanel");
            var panelRect = (RectTransform)panelGO.transform;
            panelRect.anchorMin = panelRect.pivot = Vector2.zero;
            panelRect.anchorMax = Vector2.right;
            panelRect.sizeDelta = Vector2.zero;
            Child<Text>(panelGO, "Label");
            var panel = panelGO.AddComponent<GameButtonsPanel>();
            var resizer = panelGO.AddComponent<GUIPanelResizer>();
            resizer.LeftPart = Part(panelGO, "LeftPart");
            resizer.CentralPart = Part(panelGO, "CentralPart");
            resizer.RightPart = Part(panelGO, "RightPart");
            resizer.LevelPanel = bg.gameObject;
            resizer.MenuButton = Button(panelGO, "Menu", panel.Menu);
            resizer.HintButton = Button(panelGO, "Hint", panel.Hits);
            panel.timer = Child<Text>(resizer.HintButton, "timer");
            panel.timer.gameObject.SetActive(false);
            panel.rewardImage = Child<Image>(resizer.HintButton, "rewardImage").gameObject;
            panel.rewardImage.SetActive(false);
            resizer.ScopeButton = Button(panelGO, "Scope", panel.OnButtonClickScope);
            var scope = Child<Text>(resizer.ScopeButton, "Text");
            resizer.RepositoryPanel = Child<RepositoryCatcher>(panelGO, "RepositoryPanel").gameObject;
            resizer.TextPanel = Node(panelGO, "TaskPanel");
            var words = Child<TextPanelWorker>(resizer.TextPanel, "TextPanel");
            words.gameObject.AddComponent<Text>();
            words.TextPrefab = Host.Prefab(Word);

            var menu = Part(panelGO, "PopupMenu");
            var menuRect = (RectTransform)menu.transform;
            menuRect.anchorMin = menuRect.anchorMax = menuRect.pivot = Vector2.zero;
            menu.AddComponent<PopupMenuPanelResizer>().Panel = menu;
            Button(menu, "Replay", panel.Replay);
            Button(menu, "MenuButton", panel.MenuButtonClickAfterLevelEnd);
            Button(menu, "Next", panel.Next);
            resizer.PopupMenuPanel = panel.scrollMenu = menu;

            panel.photoHintBG = Button(panelGO, "PhotoHintBG", panel.CloseLight);
            Child<Image>(panel.photoHintBG, "Frame");
            Child<Image>(panel.photoHintBG, "Photo");
            panel.photoHintBG.SetActive(false);
            Inspector.Set(panel, "_btnHint", resizer.HintButton);
            Inspector.Set(panel, "prefabOval", Host.Prefab(() => new GameObject("Oval", typeof(Image))));

            if (tutorial) Tutorial(panelGO);

            GameObject dialogs = Canvas("DialogCanvas", 10);
            panel.DialogGO = Dialog(dialogs);
            panel.ShopGO = Shop(dialogs);
            panel.WallGO = Child<Image>(dialogs, "Wall").gameObject;
            panel.WallGO.SetActive(false);
            panel.activityIndicator = Child<Image>(dialogs, "ActivityIndicator").gameObject;
            panel.activityIndicator.SetActive(false);

            var controller = new GameObject("GameController");
            var find = controller.AddComponent<GameLogicFind>();
            if (nextStep)
            {
                var next = controller.AddComponent<TransitionNext>();
                next.enabled = false;
                next.button = Button(bg.gameObject, "NextArrow", null);
                next.button.SetActive(false);
                next.findText = words.gameObject;
                new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            }
            find.TextPanel = words.gameObject;
            find.scope = scope;
            find.score = Child<Text>(panelGO, "Score");
            find.multi = Child<Text>(panelGO, "Multi");
            find.timerBar = Child<Image>(panelGO, "TimerBar");
            find.black = Child<Image>(level, "Black").gameObject;
            find.black.SetActive(false);
            find.allActiveItems = new List<GameObject>(found);
            find.firstElements = new List<GameObject>(found);
        }

        /// <summary>The task word prefab: TaskObjectScript with its text, button and highlight.</summary>
        private static GameObject Word()
        {
            var word = new GameObject("Word");
            var task = word.AddComponent<TaskObjectScript>();
            task.TextObject = Child<Text>(word, "Text").gameObject;
            task.HighlightObject = Child<Image>(word, "Highlight").gameObject;
            word.AddComponent<Button>().onClick.AddListener(task.TaskTextPressed);
            task.ButtonObject = word;
            return word;
        }

        /// <summary>The hint tutorial: HintInfoManager with its tabs and blockers.</summary>
        private static void Tutorial(GameObject panel)
        {
            var info = Node(panel, "HintInfoPanel").AddComponent<HintInfoManager>();
            info.PhotoHintInfo = Tab(info.gameObject, "PhotoHintInfoTab");
            info.SecondPhotoHintInfo = Tab(info.gameObject, "SecondPhotoHintInfoTab");
            info.HintInfo = Tab(info.gameObject, "HintInfoTab");
            for (int i = 0; i < 4; i++) info.PhotoHintInfoBlockers.Add(Tab(info.gameObject, "PhotoBlocker" + i));
            for (int i = 0; i < 2; i++) info.HintInfoBlockers.Add(Tab(info.gameObject, "HintBlocker" + i));
            info.BlockToRemove = Tab(info.gameObject, "BlockToRemove");
            info.BlockToActivate = Tab(info.gameObject, "BlockToActivate");
        }

        private static GameObject Tab(GameObject parent, string name)
        {
            GameObject tab = Part(parent, name);
            tab.AddComponent<CanvasGroup>();
            tab.AddComponent<PanelFadeAnimationScript>();
            Child<Text>(tab, "Text");
            tab.SetActive(false);
            return tab;
        }

        /// <summary>The recharge / preview-hint dialog: DialogResiser with its texts and buttons.</summary>
        private static GameObject Dialog(GameObject canvas)
        {
            var dialog = Part(canvas, "HintDialog");
            dialog.AddComponent<CanvasGroup>();
            dialog.AddComponent<PanelFadeAnimationScript>();
            var resiser = dialog.AddComponent<DialogResiser>();
            resiser.Text1 = Child<Text>(dialog, "Text1").gameObject;
            resiser.Text2 = Child<Text>(dialog, "Text2").gameObject;
            resiser.ButtonOk = Button(dialog, "ButtonOk", resiser.ButtonOkPressed);
            Child<Text>(resiser.ButtonOk, "Text");
            resiser.ButtonCancel = Button(dialog, "ButtonCancel", resiser.ButtonCancelPressed);
            Child<Text>(resiser.ButtonCancel, "Text");
            dialog.SetActive(false);
            return dialog;
        }

        /// <summary>The shop: ShopResiser with close and restore buttons and one item per product.</summary>
        private static GameObject Shop(GameObject canvas)
        {
            var shop = Part(canvas, "Shop");
            shop.AddComponent<CanvasGroup>();
            shop.AddComponent<PanelFadeAnimationScript>();
            var resiser = shop.AddComponent<ShopResiser>();
            resiser.ButtonClose = Button(shop, "ButtonClose", resiser.ButtonClosePressed);
            resiser.ButtonRestore = Button(shop, "ButtonRestore", resiser.ButtonRestorePressed);
            Child<Text>(resiser.ButtonRestore, "Text");
            resiser.ActivityIndicator = Child<Image>(shop, "ActivityIndicator").gameObject;
            for (int i = 0; i < 6; i++)
            {
                var item = Button(shop, "Item" + i, null).AddComponent<ShopItemResizer>();
                item.IconImage = Child<Image>(item.gameObject, "Icon").gameObject;
                item.Name = Child<Text>(item.gameObject, "Name").gameObject;
                item.Description = Child<Text>(item.gameObject, "Description").gameObject;
                item.Price = Child<Text>(item.gameObject, "Price").gameObject;
                item.PurchasedMark = Child<Image>(item.gameObject, "PurchasedMark").gameObject;
                resiser.shopItemsList.Add(item.gameObject);
            }
            shop.SetActive(false);
            return shop;
        }

        private static GameObject Node(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static GameObject Part(GameObject parent, string name)
        {
            var image = Child<Image>(parent, name);
            image.sprite = Resources.Load<Sprite>("GUI/" + name);
            return image.gameObject;
        }

        private static GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction click)
        {
            GameObject go = Part(parent, name);
            var button = go.AddComponent<Button>();
            if (click != null) button.onClick.AddListener(click);
            return go;
        }
    }
}
