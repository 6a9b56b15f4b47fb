// Stand-in for UnityEngine.UI: Graphic, Image, RawImage, Text, Button, ScrollRect, Scrollbar, CanvasScaler, Outline.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => (RectTransform)transform;
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        private float fill = 1f;
        public bool preserveAspect { get; set; }
        public Texture mainTexture => sprite?.texture;
        public override void SetNativeSize()
        {
            if (sprite != null) rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    /// <summary>
    /// SetNativeSize does nothing for a RawImage here; Unity sizes it to its texture.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        // Laid out as if every glyph were half as wide as the font size.
        private float GlyphWidth => fontSize * 0.5f;
        private string[] Lines => (text ?? "").Split('\n');
        public float preferredWidth => Lines.Max(l => l.Length) * GlyphWidth;
        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = Lines.Sum(l => horizontalOverflow == HorizontalWrapMode.Wrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(l.Length * GlyphWidth / width)) : 1);
                return lines * fontSize * 1.15f * lineSpacing;
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        // As in Unity, a selectable takes the press itself, so a parent's EventTrigger does not steal its click.
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public enum Transition { None, ColorTint }
        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        /// <summary>
        /// Parent CanvasGroup interactable flags are not consulted here, unlike Unity, where a
        /// non-interactable group disables the selectables under it.
        /// </summary>
        public bool IsInteractable() => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) onClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        private float valueField;
        /// <summary>
        /// Fires onValueChanged on every set, even when the value is unchanged; Unity's Scrollbar
        /// fires only on a change.
        /// </summary>
        public float value { get => valueField; set { valueField = Mathf.Clamp01(value); onValueChanged.Invoke(valueField); } }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public Scrollbar horizontalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        private RectTransform View => viewport != null ? viewport : (RectTransform)transform;

        private float Get(int axis)
        {
            if (content == null) return 0f;
            float view = View.rect.size[axis], size = content.rect.size[axis];
            float viewMin = View.position[axis] + View.rect.min[axis], contentMin = content.position[axis] + content.rect.min[axis];
            return size > view ? (viewMin - contentMin) / (size - view) : (viewMin > contentMin ? 1f : 0f);
        }

        private void Set(int axis, float value)
        {
            if (content == null) return;
            float view = View.rect.size[axis], size = content.rect.size[axis];
            float viewMin = View.position[axis] + View.rect.min[axis];
            Vector3 p = content.position;
            p[axis] = viewMin - value * (size - view) - content.rect.min[axis];
            content.position = p;
            onValueChanged.Invoke(normalizedPosition);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(Get(0), Get(1));
            // Fires onValueChanged once per axis, so twice per set; Unity's ScrollRect reports a
            // change once, from LateUpdate.
            set { Set(0, value.x); Set(1, value.y); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        /// <summary>
        /// Content follows the raw pointer delta with no clamping, elasticity or inertia;
        /// movementType, inertia, decelerationRate and horizontalScrollbar are stored but never
        /// used here.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            Vector2 d = eventData.delta;
            content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
            onValueChanged.Invoke(normalizedPosition);
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float scaleFactor { get; set; } = 1f;
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow { }
}

namespace UnityEngine
{
    public enum FontStyle { Normal }
    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum HorizontalWrapMode { Wrap }
    public enum VerticalWrapMode { Truncate }
}
