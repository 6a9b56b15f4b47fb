// Stand-in for Unity's built-in components: Camera, Canvas, CanvasGroup, AudioSource, Animator; plus RectTransformUtility and GUILayout.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        public float depth { get; set; }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; Unity clears it when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() => isPlaying = false;
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>
        /// Does nothing here, unlike Unity's Animator.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Ignores cam and always returns true; Unity projects through the camera and can return
        /// false.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 s = rect.lossyScale;
            Vector2 d = screenPoint - (Vector2)rect.position;
            localPoint = new Vector2(s.x != 0 ? d.x / s.x : d.x, s.y != 0 ? d.y / s.y : d.y);
            return true;
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p);
            return rect.rect.Contains(p);
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
}
