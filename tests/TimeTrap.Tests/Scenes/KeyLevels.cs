// The key levels (J9) as their scenes hold them: the game controller, the level frame (Scenes/FindLevel: level canvas,
// in-level panel with the inventory, dialogs), the end dialog (Scenes/EndDialog).
using System.Collections.Generic;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TimeTrap.Tests
{
    public class KeyLevel
    {
        public GameObject controller, canvas, dialog;
        public GameLogicFind logic;
        public RepositoryCatcher repo;
        public List<GameObject> keys = new List<GameObject>();
    }

    public static class KeyLevels
    {
        public static T Put<T>(GameObject parent, string name, float x, float y) where T : Component
        {
            T c = StartScene.Child<T>(parent, name);
            c.transform.position = new Vector3(x, y);
            return c;
        }

        public static void On(GameObject go, EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(call);
            (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
        }

        /// <summary>A level slot a key is dropped on (PlaceKeysController with its pointer enter/exit).</summary>
        public static PlaceKeysController Slot(GameObject parent, string name, string waitID, float x, float y)
        {
            var slot = Put<Image>(parent, name, x, y).gameObject.AddComponent<PlaceKeysController>();
            slot.waitID = waitID;
            On(slot.gameObject, EventTriggerType.PointerEnter, e => slot.OnMouseEnter());
            On(slot.gameObject, EventTriggerType.PointerExit, e => slot.OnMouseExit());
            return slot;
        }

        private static GameObject Controller()
        {
            Scenes.FindLevel.Events();
            return Scenes.FindLevel.Controller();
        }

        /// <summary>A switch level: keys Key1..Key3 (TransformKeys) each on its own place, the slots pos1..pos3, the switch
        /// (SwitchController, pushed by its button), the red and green lights, the task text, the clock and the win dialog.</summary>
        public static SwitchController Switch()
        {
            Controller();
            GameObject canvas = StartScene.Canvas("LevelCanvas", 0);
            var repo = new GameObject("Repository").AddComponent<RepositoryCatcher>();
            for (int i = 1; i <= 3; i++)
            {
                repo.slots.Add(Slot(canvas, "pos" + i, "", 300 * i, 450).gameObject);
                RectTransform place = Scenes.GuiPanel.Rect(canvas, "place" + i);
                place.position = new Vector3(300 * i, 150);
                var key = Put<Image>(place.gameObject, "Key" + i, 300 * i, 150).gameObject.AddComponent<TransformKeys>();
                On(key.gameObject, EventTriggerType.PointerDown, key.OnMouseDown);
                On(key.gameObject, EventTriggerType.PointerUp, key.OnMouseUp);
            }
            GameObject go = Put<Image>(canvas, "switch", 1050, 150).gameObject;
            go.AddComponent<Animator>();
            var sw = go.AddComponent<SwitchController>();
            go.AddComponent<Button>().onClick.AddListener(sw.PushSwitch);
            sw.findText = Put<Text>(canvas, "TextPanel", 568, 600);
            sw.findText.gameObject.AddComponent<TextPanelWorker>();
            sw.time = Put<Text>(canvas, "Time", 1050, 600);
            sw.redLeds = Scenes.GuiPanel.Rect(canvas, "red").gameObject;
            sw.greenLeds = Scenes.GuiPanel.Rect(canvas, "green").gameObject;
            sw.redLeds.SetActive(false);
            sw.greenLeds.SetActive(false);
            sw.dialogWin = Scenes.EndDialog.Build(StartScene.Canvas("DialogCanvas", 10)).gameObject;
            return sw;
        }

        /// <summary>EventSystem, GameController (LocalizationManager, GameLogicFind, EndGame), level canvas, in-level panel with
        /// an inventory of <paramref name="repoSlots"/> slots, end dialog.</summary>
        public static KeyLevel Build(int repoSlots, string repoName = "RepositoryPanel")
        {
            var level = new KeyLevel();
            level.controller = Controller();
            var logic = level.logic = level.controller.AddComponent<GameLogicFind>();
            var end = level.controller.AddComponent<EndGame>();

            Scenes.FindLevel.Level(out GUIPanelResizer gui, out GameObject dialogs);
            level.canvas = gui.LevelPanel.transform.parent.gameObject;
            Scenes.FindLevel.Wire(logic, gui);
            gui.CentralPart.transform.Find("holder").position = new Vector3(568, 600);

            var repo = level.repo = gui.RepositoryPanel.GetComponent<RepositoryCatcher>();
            repo.name = repoName;
            On(repo.gameObject, EventTriggerType.PointerDown, e => repo.OnMouseDown());
            On(repo.gameObject, EventTriggerType.PointerUp, e => repo.OnMouseUp());
            On(repo.gameObject, EventTriggerType.PointerEnter, e => repo.OnMouseEnter());
            for (int i = 0; i < repoSlots; i++)
            {
                GameObject slot = StartScene.Child<Image>(repo.gameObject, "repoSlot" + i).gameObject;
                var key = StartScene.Child<Image>(slot, "repoItem" + i);
                key.rectTransform.anchorMin = Vector2.zero;
                key.rectTransform.anchorMax = Vector2.one;
                key.rectTransform.sizeDelta = Vector2.zero;
                key.gameObject.AddComponent<TransNeedEl>();
                slot.SetActive(false);
                repo.repoSlots.Add(slot);
                repo.repoItems.Add(key.gameObject);
                level.keys.Add(key.gameObject);
            }
            end.dialog = level.dialog = Scenes.EndDialog.Build(dialogs).gameObject;
            return level;
        }

        /// <summary>"fuse02": two fuse slots, the lever, the yellow and red lamps.</summary>
        public static KeyLevel Fuse02()
        {
            KeyLevel level = Build(2);
            level.repo.slots.Add(Slot(level.canvas, "slot1", "fuse1", 400, 400).gameObject);
            level.repo.slots.Add(Slot(level.canvas, "slot2", "fuse2", 700, 400).gameObject);
            GameObject lever = Put<Image>(level.canvas, "lever", 950, 400).gameObject;
            lever.AddComponent<CanvasGroup>();
            lever.AddComponent<Button>();
            lever.AddComponent<AnimatedItemController>();
            Put<Image>(level.canvas, "lampyellow", 950, 550).color = Color.clear;
            Put<Image>(level.canvas, "lampred", 1050, 550).color = Color.clear;
            return level;
        }

        /// <summary>"Level01hidden": the key to find, the lock it opens (KeyElController, EndGameKeyPush) and the next-step arrow
        /// (TransitionNext, MoveTo). The inventory is not named "RepositoryPanel" here and EndGame waits for the arrow (sloted off):
        /// otherwise the last find would show the arrow at once, or end the level, before the key can be used.</summary>
        public static KeyLevel Level01hidden()
        {
            KeyLevel level = Build(1, "Repository");
            level.controller.GetComponent<EndGame>().sloted = false;
            var item = Put<Image>(level.canvas, "key", 600, 300).gameObject;
            item.AddComponent<CanvasGroup>();
            item.AddComponent<PickItem>().repoID = "doorkey";
            item.AddComponent<Button>().onClick.AddListener(item.GetComponent<PickItem>().Pick);
            level.logic.firstElements.Add(item);
            level.logic.allActiveItems.Add(item);
            var push = level.controller.AddComponent<EndGameKeyPush>();
            push.locks = Put<Image>(level.canvas, "lock", 250, 400).gameObject;
            push.locks.AddComponent<KeyElController>();
            push.openlock = Resources.Load<Sprite>("Images/lockopen");
            Put<Image>(level.canvas, "lockopen", 250, 400).color = Color.clear;
            Arrow(level);
            return level;
        }

        /// <summary>The next-step arrow (TransitionNext, off until the game turns it on; MoveTo on its button).</summary>
        public static void Arrow(KeyLevel level)
        {
            var next = level.controller.AddComponent<TransitionNext>();
            next.enabled = false;
            next.findText = level.logic.TextPanel;
            next.button = Put<Image>(level.canvas, "arrow", 1000, 300).gameObject;
            next.button.AddComponent<Button>().onClick.AddListener(next.button.AddComponent<MoveTo>().OnPushObj);
            next.button.SetActive(false);
        }

        /// <summary>"Thron": the heart's slot, the throne, its light and the objective text (ThronLogic).</summary>
        public static KeyLevel Thron()
        {
            KeyLevel level = Build(1);
            level.repo.slots.Add(Slot(level.canvas, "slot heart", "heart", 568, 450).gameObject);
            Put<Image>(level.canvas, "Thron", 568, 300).gameObject.AddComponent<AnimatedItemController>();
            Put<Image>(level.canvas, "light", 568, 300).color = Color.clear;
            level.controller.AddComponent<ThronLogic>().text = Put<Text>(level.canvas, "Objective", 568, 600);
            return level;
        }
    }
}
