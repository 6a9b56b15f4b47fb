// Scene: the frame every level holds (Level: camera, level canvas, GuiPanel and its dialogs), a find-the-items level and a
// find-pairs level, as their scenes hold them.
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace TimeTrap.Tests.Scenes
{
    public static class FindLevel
    {
        /// <summary>Find level (build index 6, ItemScore 1000) and find-pairs level (build index 7, ItemScore 1000).</summary>
        public const string Name = "basement", PairName = "stairwell";
        public const int Index = 6, PairIndex = 7;

        public static void Register()
        {
            Host.OnScene(Name, BuildFind);
            Host.OnScene(PairName, BuildPairs);
        }

        /// <summary>Makes the level at this build index hold a level's frame (Level) with no game on "GameController".</summary>
        public static void RegisterGui(int buildIndex) =>
            Host.OnScene(StartScene.BuildList()[buildIndex], () => { Level(out _, out _); new GameObject("GameController"); Events(); });

        /// <summary>
        /// Items (first set: apple, key, key, lamp, pocket watch, old newspaper, magnifying glass: more words than the task
        /// panel holds at once; second set: coin, cup; third: book).
        /// </summary>
        public static void BuildFind() =>
            Build(false, new[] { "apple", "key", "key", "lamp", "pocket watch", "old newspaper", "magnifying glass" }, new[] { "coin", "cup" }, new[] { "book" });

        /// <summary>A find level with these item sets (first, second, third): GameLogicFind, TransitionNext (off until the
        /// level is done; with its Next arrow on a next-step level) and EndGame on "GameController".</summary>
        public static GUIPanelResizer Build(bool nextArrow, params string[][] sets)
        {
            GameObject items = Level(out GUIPanelResizer gui, out GameObject dialogs);
            GameObject go = Controller();
            var logic = go.AddComponent<GameLogicFind>();
            var lists = new[] { logic.firstElements, logic.secondElements, logic.thirdElements };
            int k = 0;
            for (int s = 0; s < sets.Length; s++)
                foreach (string n in sets[s])
                {
                    GameObject item = Item(items, n, n, .1f + k % 5 * .2f, k++ < 5 ? .8f : .65f);
                    logic.allActiveItems.Add(item);
                    lists[s].Add(item);
                }
            Wire(logic, gui);
            var next = go.AddComponent<TransitionNext>();
            next.enabled = false;
            next.findText = logic.TextPanel;
            if (nextArrow)
            {
                next.button = GuiPanel.Art(items.transform.parent.gameObject, "NextArrow");
                next.button.AddComponent<Button>();
                next.button.SetActive(false);
            }
            go.AddComponent<EndGame>().dialog = EndDialog.Build(dialogs).gameObject;
            Events();
            return gui;
        }

        /// <summary>Two pairs (clock, vase: the second of each shows the "_copy" sprite) in the first set, one lone item, GameLogicFindPair on "GameController".</summary>
        public static void BuildPairs()
        {
            GameObject items = Level(out GUIPanelResizer gui, out _);
            var i = new List<GameObject>
            {
                Item(items, "clock", "clock", .1f, .8f), Item(items, "vase", "vase", .3f, .8f), Item(items, "clock", "clock_copy", .5f, .8f),
                Item(items, "vase", "vase_copy", .7f, .8f), Item(items, "cup", "cup", .9f, .8f)
            };
            GameObject go = Controller();
            var logic = go.AddComponent<GameLogicFindPair>();
            logic.initOnStart = true;
            logic.allActiveItems.AddRange(i);
            logic.firstElements.AddRange(i.GetRange(0, 4));
            Wire(logic, gui);
            Events();
        }

        /// <summary>Wires the game logic (GameLogicFind/Pair) to the GuiPanel: score, multiplier, timer bar, scope, task text; and its
        /// black screen (inactive) over the GUI canvas.</summary>
        public static void Wire(MonoBehaviour logic, GUIPanelResizer gui)
        {
            dynamic l = logic;
            Transform holder = gui.CentralPart.transform.Find("holder");
            l.score = holder.Find("Score").GetComponent<Text>();
            l.multi = holder.Find("Multi").GetComponent<Text>();
            l.timerBar = holder.Find("TimerBar").GetComponent<Image>();
            l.scope = gui.ScopeButton.GetComponentInChildren<Text>();
            l.TextPanel = gui.TextPanel.transform.Find("TextPanel").gameObject;
            l.canvas = GameObject.Find("LevelCanvas");
            l.black = GuiPanel.Art(gui.transform.parent.gameObject, "Black");
            GuiPanel.Stretch((RectTransform)l.black.transform);
            l.black.SetActive(false);
        }

        /// <summary>"GameController" with the LocalizationManager.</summary>
        public static GameObject Controller()
        {
            var go = new GameObject("GameController");
            go.AddComponent<LocalizationManager>();
            return go;
        }

        /// <summary>The EventSystem, built after "GameController": the game logic reads a tap before the event system sends it.</summary>
        public static void Events()
        {
            var events = new GameObject("EventSystem");
            events.AddComponent<EventSystem>();
            events.AddComponent<ExtendedStandaloneInputModule>();
        }

        /// <summary>Camera, "LevelCanvas" (ZoomCanvas) with its scroll view, "BackgroundArt" and "Items", the GuiPanel with its
        /// "DialogCanvas".</summary>
        public static GameObject Level(out GUIPanelResizer gui, out GameObject dialogs)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();

            GameObject canvas = StartScene.Canvas("LevelCanvas", 0);
            canvas.AddComponent<ZoomCanvas>();
            RectTransform view = GuiPanel.Stretch(GuiPanel.Rect(canvas, "Scroll View"));
            GameObject background = GuiPanel.Art(view.gameObject, "BackgroundArt");
            ((RectTransform)background.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            background.AddComponent<LevelController>();
            view.gameObject.AddComponent<ScrollRect>().content = (RectTransform)background.transform;
            GameObject items = GuiPanel.Stretch(GuiPanel.Rect(background, "Items")).gameObject;

            gui = GuiPanel.Build(view.gameObject);
            dialogs = GuiPanel.Dialogs(gui.GetComponent<GameButtonsPanel>());
            return items;
        }

        /// <summary>An item button as the level holds it: not clickable until the game lists it.</summary>
        public static GameObject Item(GameObject items, string name, string sprite, float x, float y)
        {
            var rect = GuiPanel.Rect(items, name);
            rect.anchorMin = rect.anchorMax = new Vector2(x, y);
            rect.sizeDelta = new Vector2(80, 80);
            GameObject go = rect.gameObject;
            go.AddComponent<Image>().sprite = Resources.Load<Sprite>(sprite);
            go.AddComponent<CanvasGroup>().blocksRaycasts = false;
            var button = go.AddComponent<Button>();
            button.interactable = false;
            button.onClick.AddListener(go.AddComponent<PickItem>().Pick);
            go.AddComponent<RaycastMask>();
            return go;
        }
    }
}
