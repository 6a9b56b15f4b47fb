using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests
{
    /// <summary>A level's zoom tip as the scene holds it: "ZoomInfoPanel" (Image and Animator off until shown) with its zoom image and close button.</summary>
    public static class ZoomInfoPanel
    {
        /// <summary>
        /// The panel's Image and Animator start disabled. StoryScreenTests expects the Image
        /// enabled on the first show and disabled when the tip was already seen.
        /// </summary>
        public static ZoomInfoManager Build(GameObject parent)
        {
            Image panel = StartScene.Child<Image>(parent, "ZoomInfoPanel");
            panel.enabled = false;
            panel.gameObject.AddComponent<Animator>().enabled = false;
            var manager = panel.gameObject.AddComponent<ZoomInfoManager>();
            manager.wheelZoom = Resources.Load<Sprite>("wheelZoom");
            manager.touchZoom = Resources.Load<Sprite>("touchZoom");
            manager.zoomImage = StartScene.Child<Image>(panel.gameObject, "ZoomImage").gameObject;
            Button close = StartScene.Child<Button>(panel.gameObject, "CloseButton");
            close.gameObject.AddComponent<Image>();
            // The close button starts non-interactable, though CloseButton is already wired.
            close.interactable = false;
            close.onClick.AddListener(manager.CloseButton);
            manager.closeButton = close.gameObject;
            return manager;
        }
    }
}
