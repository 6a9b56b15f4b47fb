// A level to hint in: a find level (Scenes/FindLevel) with three items (key, cup, lamp), on a next-step scene with its Next
// arrow, and with the hint tutorial ("HintInfoPanel") if asked.
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using static TimeTrap.Example.StartScene;

namespace TimeTrap.Tests.Scenes
{
    public static class HintLevel
    {
        public static void Register(string scene, bool nextStep = false, bool tutorial = false) =>
            Host.OnScene(scene, () =>
            {
                GUIPanelResizer gui = FindLevel.Build(nextStep, new[] { "key", "cup", "lamp" });
                if (tutorial) Tutorial(gui.gameObject);
            });

        /// <summary>The hint tutorial: HintInfoManager with its tabs and blockers.</summary>
        private static void Tutorial(GameObject panel)
        {
            var info = GuiPanel.Rect(panel, "HintInfoPanel").gameObject.AddComponent<HintInfoManager>();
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
            GameObject tab = GuiPanel.Art(parent, name);
            tab.AddComponent<CanvasGroup>();
            tab.AddComponent<PanelFadeAnimationScript>();
            Child<Text>(tab, "Text");
            tab.SetActive(false);
            return tab;
        }
    }
}
