// The "Menu" scene: level rows (StandRowManager, its level image "lvl<n>" and lock, and its items: two passes, stars, against the clock),
// "lvl1" with SelectLevel's activity indicator, "SelectLevels" with its scrollbar, a MenuSliderView scrollbar, DialogCanvas, EventSystem.
using System.Linq;
using EngineHost;
using timetrap.domain;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    /// <summary>
    /// Each level is one column on screen: its level image sits at y 560 and its four items sit
    /// below it at y 460, 380, 300 and 220, all at the column's x.
    /// </summary>
    public static class Menu
    {
        /// <summary>Rows for level 1 (View1) and the given level numbers (GetLevelNameByIndex), left to right on screen.</summary>
        public static void Build(params int[] levels)
        {
            new GameObject("LanguageController").AddComponent<LanguageController>();
            StartScene.Canvas("DialogCanvas", 10);
            FindLevel.Events();
            GameObject canvas = StartScene.Canvas("MenuCanvas", 0);

            // The rows are built under "Content", and "Content" is set as the scroll view's
            // content, so the horizontal scrollbar moves every row together.
            var scroll = StartScene.Child<ScrollRect>(canvas, "SelectLevels");
            scroll.horizontalScrollbar = StartScene.Child<Scrollbar>(scroll.gameObject, "Scrollbar");
            GameObject content = GuiPanel.Rect(scroll.gameObject, "Content").gameObject;
            scroll.content = (RectTransform)content.transform;
            StartScene.Child<Scrollbar>(canvas, "MenuSlider").gameObject.AddComponent<MenuSliderView>();
            GameObject indicator = StartScene.Child<Image>(canvas, "ActivityIndicator").gameObject;
            indicator.SetActive(false);

            // Level 1 always comes first, and any 1 passed in is dropped. For example, Build(3, 1,
            // 5) gives {1, 3, 5} and Build() gives {1}. Other repeated numbers are kept and get a
            // row each.
            int[] all = new[] { 1 }.Concat(levels.Where(n => n != 1)).ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                string level = AppController.GetLevelNameByIndex(all[i]);
                // Columns are 140 apart, starting at 80. Positions 0, 1 and 2 get x 80, 220 and
                // 360.
                float x = 80 + i * 140;
                var row = StartScene.Child<StandRowManager>(content, "Row" + all[i]);
                row.levelName = level;
                // levelIndex is the row's position in all, not the level number. With {1, 3, 5},
                // level 5 gets index 2.
                row.levelIndex = i;
                // This uses the class's own Child, so the level button starts non-interactable and
                // shows the sprite "Images/Menu/lvl<n>". Its lock is placed at the same point.
                row.levelImage = Place(Child<Button>(row.gameObject, "lvl" + all[i]), x, 560).gameObject;
                row.levelImage.GetComponent<Button>().onClick.AddListener(row.LoadLevel);
                row.levelImageLock = Place(Child<Image>(row.levelImage, "Lock"), x, 560).gameObject;
                row.split = StartScene.Child<Image>(content, "Split" + all[i]).gameObject;
                // Only level 1's image gets SelectLevel with the shared activity indicator.
                if (all[i] == 1)
                    row.levelImage.AddComponent<SelectLevel>().activityIndicator = indicator;

                StandItemController once = Item(row.gameObject, level + "-1", x, 460), twice = Item(row.gameObject, level + "-2", x, 380);
                StandItemController stars = Item(row.gameObject, level + "-Stars", x, 300), clock = Item(row.gameObject, level + "-Clock", x, 220);
                // The two pass items and the stars item load with LoadLevel. The clock item is
                // wired on its own to LoadLevelWithTimer, with time 120.
                foreach (StandItemController item in new[] { once, twice, stars })
                    item.GetComponent<Button>().onClick.AddListener(item.LoadLevel);
                stars.StarsImage = StartScene.Child<Image>(stars.gameObject, "Stars").gameObject;
                clock.ClockImage = StartScene.Child<Image>(clock.gameObject, "Clock").gameObject;
                clock.time = 120;
                clock.GetComponent<Button>().onClick.AddListener(clock.LoadLevelWithTimer);
            }
        }

        // A collection item: locked button with its image, lock and particle, and the completed sprites.
        private static StandItemController Item(GameObject row, string name, float x, float y)
        {
            // Item names follow the level name, such as "<level>-Stars", so each button's sprite
            // comes from "Images/Menu/<level>-Stars".
            Button button = Place(Child<Button>(row, name), x, y);
            var item = button.gameObject.AddComponent<StandItemController>();
            item.CompletedItemSprite = Resources.Load<Sprite>("Images/Menu/item_completed");
            item.CompletedStarsSprite = Resources.Load<Sprite>("Images/Menu/stars_completed");
            item.CompletedClockSprite = Resources.Load<Sprite>("Images/Menu/clock_completed");
            item.LockImage = Place(Child<Image>(button.gameObject, "Lock"), x, y).gameObject;
            item.Particle = GuiPanel.Rect(button.gameObject, "Particle").gameObject;
            item.Particle.SetActive(false);
            return item;
        }

        /// <summary>
        /// Wraps StartScene.Child. Only Buttons are changed: they are made non-interactable and
        /// given an Image loaded from "Images/Menu/&lt;name&gt;". Any other component, such as a
        /// Lock Image, is returned as made.
        /// </summary>
        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            T component = StartScene.Child<T>(parent, name);
            if (component is Button button)
            {
                button.interactable = false;
                button.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/Menu/" + name);
            }
            return component;
        }

        /// <summary>Opens this menu, booted, as the game does: AppController.MoveToLevel(1).</summary>
        public static void Open(AppController app, params int[] levels)
        {
            // Build is registered for "Menu" before MoveToLevel(1) is called, so the builder is
            // already hooked when that scene opens. Host.Run(0.5f) then runs the host before Open
            // returns.
            Host.OnScene("Menu", () => Build(levels));
            app.MoveToLevel(1);
            Host.Run(0.5f);
        }

        private static T Place<T>(T component, float x, float y) where T : Component
        {
            var rect = (RectTransform)component.transform;
            // Every placed element gets the same 120 by 70 size. Its position is set in world
            // space, not through anchors.
            rect.sizeDelta = new Vector2(120, 70);
            rect.position = new Vector3(x, y);
            return component;
        }
    }
}
