// The engine's part of the start: the build list and the start scene's objects, as the scene would hold them.
using System.Linq;
using EngineHost;
using timetrap.domain;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TimeTrap.Example
{
    /// <summary>
    /// Builds in code the objects that the start scene and the story screen hold, and gives the
    /// host one builder per scene name, so loading a scene runs its builder. Every UI part is a
    /// named child made by Child, and each dialog prefab is a factory method passed to Host.Prefab.
    /// </summary>
    public static class StartScene
    {
        /// <summary>
        /// This is both entry 0 of BuildList and the key that Register binds Build to, so loading
        /// index 0 builds this scene.
        /// </summary>
        public const string Name = "Start";

        /// <summary>0 = the start screen, 1 = "Menu", n+1 = AppController.GetLevelNameByIndex(n).</summary>
        public static string[] BuildList() =>
            new[] { Name, "Menu" }.Concat(Enumerable.Range(1, 56).Select(AppController.GetLevelNameByIndex)).ToArray();

        /// <summary>
        /// Has to run before any Host.LoadScene call, since it sets the build list and the per-name
        /// builders that loading relies on.
        /// </summary>
        public static void Register()
        {
            Host.SetScenes(BuildList());
            Host.OnScene(Name, Build);
            // The lambda drops the canvas that StoryScreen returns. A View1 scene gets only the
            // story screen, without the AppController, camera or event system that Build adds.
            Host.OnScene("View1", () => StoryScreen());
        }

        public static void Build()
        {
            BuildAppController();
            new GameObject("LanguageController").AddComponent<LanguageController>();
            // Sorting order 10 draws dialogs above the story screen's canvas (5) and the main
            // Canvas (0).
            Canvas("DialogCanvas", 10);
            GameObject canvas = Canvas("Canvas", 0);
            Child<Text>(canvas, "Next");
            StoryScreen();
            // Camera.main finds a camera by the MainCamera tag.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<PremenuManager>();
            // Without an EventSystem and an input module, pointer input never reaches the onClick
            // listeners wired on the dialog buttons.
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<ExtendedStandaloneInputModule>();
        }

        /// <summary>
        /// Puts AppController and its sibling managers on one object. It gives AudioManager its
        /// eight sources as named children, gives AppController its six dialog prefabs as builders
        /// passed to Host.Prefab, and returns the controller.
        /// </summary>
        public static AppController BuildAppController()
        {
            var go = new GameObject("AppController");
            var app = go.AddComponent<AppController>();
            go.AddComponent<GUIParameters>();
            go.AddComponent<TAGsManager>();
            go.AddComponent<NortevikPurchasing>();
            var audio = go.AddComponent<AudioManager>();
            go.AddComponent<ADsManager>();
            go.AddComponent<TestGUIResize>();
            // Each source lives on its own child object, named after the field it fills.
            audio.BackgroundSource = Child<AudioSource>(go, "BackgroundSource");
            audio.MenuSource = Child<AudioSource>(go, "MenuSource");
            audio.MenuButonSource = Child<AudioSource>(go, "MenuButonSource");
            audio.HintSource = Child<AudioSource>(go, "HintSource");
            audio.PenaltySource = Child<AudioSource>(go, "PenaltySource");
            audio.FoundSource = Child<AudioSource>(go, "FoundSource");
            audio.ClickSource = Child<AudioSource>(go, "ClickSource");
            audio.RotateSource = Child<AudioSource>(go, "RotateSource");
            app.DialogPrefab = Host.Prefab(DialogPrefab);
            app.RateDialogPrefab = Host.Prefab(RateDialogPrefab);
            // One builder yields all three hint-bonus prefabs; only its two flags differ: neither,
            // instant hint, or photo hint.
            app.hintBonusPanelPrefab = Host.Prefab(() => HintBonusPanelPrefab(false, false));
            app.instantHintBonusPanelPrefab = Host.Prefab(() => HintBonusPanelPrefab(true, false));
            app.photoHintBonusPanelPrefab = Host.Prefab(() => HintBonusPanelPrefab(false, true));
            app.openAllDialogPrefab = Host.Prefab(OpenAllDialogPrefab);
            return app;
        }

        /// <summary>The story screen (start, level pre-script, final): a canvas holding the borders and "PresceneScriptCanvas" with SetupLoadscreenSceneManager and its prefabs, LoadSceneAnimationController and BorderResiser.</summary>
        public static GameObject StoryScreen()
        {
            // Order 5 sits between the main Canvas (0) and DialogCanvas (10) when Build has made
            // them.
            GameObject canvas = Canvas("PresceneCanvas", 5);
            var script = new GameObject("PresceneScriptCanvas");
            // With false, the child keeps its local placement. The pivot set next, (0, 1), is the
            // object's top-left corner.
            script.transform.SetParent(canvas.transform, false);
            ((RectTransform)script.transform).pivot = new Vector2(0f, 1f);
            var setup = script.AddComponent<SetupLoadscreenSceneManager>();
            var animation = script.AddComponent<LoadSceneAnimationController>();
            var borders = script.AddComponent<BorderResiser>();
            // The top strip is anchored at y 1 and the bottom strip at y 0, stored in that order.
            borders.borders = new[] { Border(canvas, "BorderTop", 1f), Border(canvas, "BorderBottom", 0f) };
            animation.activityIndicator = Child<Image>(canvas, "ActivityIndicator").gameObject;
            animation.activityIndicator.SetActive(false);
            setup.imagePrefab = Host.Prefab(() => StoryElement("Image", false));
            // Built inline because it carries a Text where StoryElement adds an Image.
            setup.textPrefab = Host.Prefab(() => { var go = new GameObject("Text"); go.AddComponent<Text>(); go.AddComponent<LoadscreenImageAndTextManager>(); return go; });
            setup.imageWithTextPrefab = Host.Prefab(() => StoryElement("ImageWithText", true));
            return canvas;
        }

        /// <summary>
        /// Gives the element an Image and a LoadscreenImageAndTextManager. Only with withText does
        /// it add a child Text and point textGO at it; otherwise textGO stays unset.
        /// </summary>
        private static GameObject StoryElement(string name, bool withText)
        {
            var go = new GameObject(name);
            go.AddComponent<Image>();
            var manager = go.AddComponent<LoadscreenImageAndTextManager>();
            if (withText)
                manager.textGO = Child<Text>(go, "Text").gameObject;
            return go;
        }

        /// <summary>
        /// Makes a full-width strip with zero size delta. For anchorY 1, the anchors are (0,1) and
        /// (1,1) and the pivot is (0.5,1), so as built the strip runs along the top edge with zero
        /// height.
        /// </summary>
        private static GameObject Border(GameObject canvas, string name, float anchorY)
        {
            var rect = (RectTransform)Child<Image>(canvas, name).transform;
            rect.anchorMin = new Vector2(0f, anchorY);
            rect.anchorMax = new Vector2(1f, anchorY);
            rect.pivot = new Vector2(0.5f, anchorY);
            rect.sizeDelta = Vector2.zero;
            return rect.gameObject;
        }

        /// <summary>The alert dialog prefab: DialogPanelManager with its title, text and OK button.</summary>
        public static GameObject DialogPrefab()
        {
            var dialog = new GameObject("Dialog");
            dialog.AddComponent<Image>();
            // Starts fully transparent. The PanelFadeAnimationScript added next fades this
            // CanvasGroup to alpha 1 once its openPanel flag is set.
            dialog.AddComponent<CanvasGroup>().alpha = 0f;
            dialog.AddComponent<PanelFadeAnimationScript>();
            var manager = dialog.AddComponent<DialogPanelManager>();
            manager.titleText = Child<Text>(dialog, "Title").gameObject;
            manager.infoText = Child<Text>(dialog, "Info").gameObject;
            var ok = Child<Button>(dialog, "OK");
            ok.gameObject.AddComponent<Image>();
            Child<Text>(ok.gameObject, "Text");
            ok.onClick.AddListener(manager.OkButton);
            manager.okButton = ok.gameObject;
            return dialog;
        }

        /// <summary>The rate dialog prefab: RateResiser with its header, text, Rate and Later buttons.</summary>
        public static GameObject RateDialogPrefab()
        {
            var dialog = new GameObject("RateDialog");
            dialog.AddComponent<Image>();
            dialog.AddComponent<CanvasGroup>().alpha = 0f;
            dialog.AddComponent<PanelFadeAnimationScript>();
            var rate = dialog.AddComponent<RateResiser>();
            rate.Panel = Child<Image>(dialog, "Panel").gameObject;
            rate.HeaderText = Child<Text>(rate.Panel, "Header").gameObject;
            rate.TextRate = Child<Text>(rate.Panel, "Text").gameObject;
            Button yes = Child<Button>(rate.Panel, "Rate"), later = Child<Button>(rate.Panel, "Later");
            // Rate and Later get the same Image and child Text that DialogButton gives other
            // buttons. The next lines place them 120 units left and right of their anchor, 100
            // units down.
            foreach (Button b in new[] { yes, later })
            {
                b.gameObject.AddComponent<Image>();
                Child<Text>(b.gameObject, "Text");
            }
            ((RectTransform)yes.transform).anchoredPosition = new Vector2(-120f, -100f);
            ((RectTransform)later.transform).anchoredPosition = new Vector2(120f, -100f);
            yes.onClick.AddListener(rate.Rate);
            later.onClick.AddListener(rate.CloseDialog);
            rate.ButtonRate = yes.gameObject;
            rate.ButtonRateLater = later.gameObject;
            return dialog;
        }

        /// <summary>The hint-bonus dialog prefab: HintBonusPanelManager with its texts, icon and buttons; set for the instant hint or the photo hint, or neither.</summary>
        public static GameObject HintBonusPanelPrefab(bool instantHint, bool photoHint)
        {
            var dialog = new GameObject("HintBonusPanel");
            dialog.AddComponent<Image>();
            var manager = dialog.AddComponent<HintBonusPanelManager>();
            manager.showInstantHintBonusDialog = instantHint;
            manager.showPhotoHintBonusDialog = photoHint;
            manager.titleText = Child<Text>(dialog, "Title").gameObject;
            manager.description1Text = Child<Text>(dialog, "Description1").gameObject;
            manager.iconImage = Child<Image>(dialog, "Icon").gameObject;
            // Loads icon0 to icon12 from Resources/Images/CrossPromo. Resources.Load gives null
            // for a missing sprite, so the array always has 13 entries, some possibly null.
            manager.iconSprites = Enumerable.Range(0, 13).Select(i => Resources.Load<Sprite>("Images/CrossPromo/icon" + i)).ToArray();
            DialogButton(dialog, "Download").onClick.AddListener(manager.DownloadButton);
            DialogButton(dialog, "Close").onClick.AddListener(manager.CloseButton);
            return dialog;
        }

        /// <summary>The "Open All" offer prefab: UnlockFullStoryManager with its texts, Get-it and Continue buttons.</summary>
        public static GameObject OpenAllDialogPrefab()
        {
            var dialog = new GameObject("UnlockFullStory");
            dialog.AddComponent<Image>();
            var manager = dialog.AddComponent<UnlockFullStoryManager>();
            manager.titleText = Child<Text>(dialog, "Title").gameObject;
            manager.description1Text = Child<Text>(dialog, "Description1").gameObject;
            manager.description2Text = Child<Text>(dialog, "Description2").gameObject;
            manager.description3Text = Child<Text>(dialog, "Description3").gameObject;
            manager.description4Text = Child<Text>(dialog, "Description4").gameObject;
            Button getIt = DialogButton(dialog, "GetIt");
            getIt.onClick.AddListener(manager.GetItButton);
            // Only the Get-it button is kept on the manager; Continue is reachable only through
            // its listener.
            manager.getItButton = getIt.gameObject;
            DialogButton(dialog, "Continue").onClick.AddListener(manager.CountinueButton);
            return dialog;
        }

        /// <summary>
        /// Makes a named child Button with its own Image and a child Text called Text, the same
        /// shape that DialogPrefab and RateDialogPrefab build by hand.
        /// </summary>
        private static Button DialogButton(GameObject parent, string name)
        {
            var button = Child<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            Child<Text>(button.gameObject, "Text");
            return button;
        }

        /// <summary>
        /// Sizes the canvas to the screen at call time and centres it: a 1920×1080 screen gives
        /// sizeDelta (1920, 1080) and position (960, 540). The size is read only here.
        /// </summary>
        public static GameObject Canvas(string name, int order)
        {
            var go = new GameObject(name);
            go.AddComponent<Canvas>().sortingOrder = order;
            go.AddComponent<CanvasScaler>();
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
            return go;
        }

        /// <summary>
        /// Creates an empty object called name under parent, without keeping world placement, and
        /// returns the T added to it. Callers reach the new object through the component's
        /// gameObject.
        /// </summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }
    }
}
