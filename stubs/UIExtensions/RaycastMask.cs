// Stand-in for Unity UI Extensions' RaycastMask (UnityEngine.UI.Extensions): a point hits the image only where its sprite is not transparent.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class RaycastMask : MonoBehaviour
    {
        // isLocal: sp is already a point in the rect, measured from its bottom-left corner (as BackCatcher passes it);
        // otherwise sp is a screen point.
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera, bool isLocal)
        {
            Image image = GetComponent<Image>();
            Sprite sprite = image != null ? image.sprite : null;
            if (sprite == null || sprite.texture == null) return true; // no sprite: a plain filled rectangle
            var rectTransform = (RectTransform)transform;
            Rect maskRect = rectTransform.rect;
            Vector2 local = sp;
            if (!isLocal)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out Vector2 pivotRelative);
                local = new Vector2(pivotRelative.x + rectTransform.pivot.x * maskRect.width, pivotRelative.y + rectTransform.pivot.y * maskRect.height);
            }
            if (maskRect.width <= 0f || maskRect.height <= 0f) return false;
            Rect spriteRect = sprite.textureRect;
            int x = Mathf.FloorToInt(spriteRect.x + spriteRect.width * local.x / maskRect.width);
            int y = Mathf.FloorToInt(spriteRect.y + spriteRect.height * local.y / maskRect.height);
            return sprite.texture.GetPixel(x, y).a > 0f;
        }
    }
}
