/*
 * Static layout and hit-testing helpers for Unity UI. The resize methods scale RectTransforms by
 * the GUIParameters ASPECT factor, starting from texture-pixel coordinates of a native design
 * whose y is measured from the top. The hit tests combine viewport bounds, objects hovered in
 * ExtendedStandaloneInputModule and sprite alpha. GetScopeString and GetOptimalFontSize format
 * hint counts and fit text to a width.
 */
using System.Collections.Generic;
using timetrap.domain;

public class GUIHelper {
    /// <summary>
    /// Width over height of the texture, so a 1024 by 512 texture gives 2.
    /// </summary>
    public static float GetImageAspectRatio(UnityEngine.UI.Image image){
        return (float)image.mainTexture.width / (float)image.mainTexture.height;
    }
    
    /// <summary>
    /// Size is the texture's pixel size times ASPECT and multiplier. Position turns a top-based
    /// design y into a bottom-based one: with GuiNativeSize.y 200, y 50 and a 30-pixel-tall
    /// texture, local y is ASPECT times 120. A null component returns unchanged, and z comes from
    /// the world position.
    /// </summary>
    public static void ResizeComponent(UnityEngine.GameObject component, UnityEngine.Vector2 NativeComponentsCoords, UnityEngine.Vector2 GuiNativeSize, GUIParameters GUIParams, float multiplier = 1.0f){
        if(null == component)
            return;
        UnityEngine.UI.Image image = component.GetComponent<UnityEngine.UI.Image>();
        UnityEngine.RectTransform rectTransform = component.GetComponent<UnityEngine.RectTransform>();
        rectTransform.sizeDelta = new UnityEngine.Vector2(GUIParams.ASPECT*multiplier*image.mainTexture.width, GUIParams.ASPECT*multiplier*image.mainTexture.height);
        rectTransform.localPosition = new UnityEngine.Vector3(GUIParams.ASPECT*NativeComponentsCoords.x, GUIParams.ASPECT*(GuiNativeSize.y - NativeComponentsCoords.y - image.mainTexture.height), rectTransform.position.z);
    }

    /// <summary>
    /// Like ResizeComponent, but x is anchored to the right edge: it becomes ScreenWidth minus
    /// ASPECT times the gap between x and the design's right side. It has no null check and no
    /// multiplier.
    /// </summary>
    public static void ResizeComponentOpposite(UnityEngine.GameObject component, UnityEngine.Vector2 NativeComponentsCoords, UnityEngine.Vector2 GuiNativeSize, GUIParameters GUIParams){
        UnityEngine.UI.Image image = component.GetComponent<UnityEngine.UI.Image>();
        UnityEngine.RectTransform rectTransform = component.GetComponent<UnityEngine.RectTransform>();
        rectTransform.sizeDelta = new UnityEngine.Vector2(GUIParams.ASPECT *image.mainTexture.width, GUIParams.ASPECT *image.mainTexture.height);
        float x_coords = GUIParams.ASPECT *(GuiNativeSize.x - NativeComponentsCoords.x);
        rectTransform.localPosition =  new UnityEngine.Vector3(GUIParams.ScreenWidth-x_coords, GUIParams.ASPECT *(GuiNativeSize.y - NativeComponentsCoords.y - image.mainTexture.height), rectTransform.position.z);
    }

    /// <summary>
    /// Resets to the sprite's native size first when asked and an Image exists; otherwise the
    /// current sizeDelta is scaled, so two calls with 1.5 compound to 2.25.
    /// </summary>
    public static void ResizeComponentByAspect(UnityEngine.GameObject component, float aspect, bool useNativeSize = true){
        if(useNativeSize && null != component.GetComponent<UnityEngine.UI.Image>())
            component.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
        UnityEngine.RectTransform rectTransform = component.GetComponent<UnityEngine.RectTransform>();
        rectTransform.sizeDelta *= aspect;
    }
    
    public static void ResizeComponentByAspect(UnityEngine.GameObject component, UnityEngine.Vector2 size, float aspect){
        UnityEngine.RectTransform rectTransform = component.GetComponent<UnityEngine.RectTransform>();
        rectTransform.sizeDelta = size*aspect;
    }
    
    /// <summary>
    /// The Vector2 result converts to a Vector3, so z is set to 0.
    /// </summary>
    public static void RecalculateLocalCoords(UnityEngine.GameObject component, UnityEngine.Vector2 originalCoords, float aspect)
    {
        UnityEngine.RectTransform rectTransform = component.GetComponent<UnityEngine.RectTransform>();
        rectTransform.localPosition = aspect*originalCoords;
    }

    /// <summary>
    /// -1 means read the player's FeaturePreviewHint; above 99 shows "+", zero or negative shows
    /// "-", so 150 gives "+", 0 gives "-" and 7 gives "7".
    /// </summary>
    public static string GetScopeString(int customCount = -1){
        int count;
        if(customCount == -1)
            count = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
        else
            count = customCount;
        if(count > 99)
            return "+";
        if(count <= 0)
            return "-";
        return count.ToString();
    }
    
    /// <summary>
    /// Takes a screen-pixel point and accepts viewport x strictly between 0.02 and 0.98 and y
    /// strictly between 0.15 and 0.98, which excludes the bottom 15 percent.
    /// </summary>
    public static bool IsPlayArea(UnityEngine.Vector3 point){
        if(UnityEngine.Camera.main.ScreenToViewportPoint(point).y > 0.15f &&
           UnityEngine.Camera.main.ScreenToViewportPoint(point).y < 0.98f &&
           UnityEngine.Camera.main.ScreenToViewportPoint(point).x > 0.02f &&
           UnityEngine.Camera.main.ScreenToViewportPoint(point).x < 0.98f){
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// The EventSystem is looked up by name on each call. For each hovered object, every existing
    /// game logic overwrites the result, so if several are present the last non-null one decides;
    /// the loop stops at the first active hit.
    /// </summary>
    public static bool IsActiveItem(UnityEngine.Vector3 point){
        UnityEngine.EventSystems.EventSystem EvSystem = UnityEngine.GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.EventSystem>();
        bool isActiveItem = false;
        if(EvSystem.IsPointerOverGameObject()){
            List<UnityEngine.GameObject> raycastList = ExtendedStandaloneInputModule.GetPointerEventData(-1).hovered;
            for(int i=0; i<raycastList.Count;i++){
                UnityEngine.GameObject raycastItem = raycastList[i];
                if(null != GameLogicFind.Instance)
                    isActiveItem = GameLogicFind.Instance.activeItems.Contains(raycastItem);
                if(null != GameLogicFindPair.Instance)
                    isActiveItem = GameLogicFindPair.Instance.activeItems.Contains(raycastItem);
                if(null != GameLogicDifference.Instance)
                    isActiveItem = GameLogicDifference.Instance.selectedElementsRight.Contains(raycastItem) || GameLogicDifference.Instance.selectedElementsLeft.Contains(raycastItem);
                if(isActiveItem)
                    break;
            }
        }
        return isActiveItem;
    }
    
    /// <summary>
    /// Removes every "_copy" from the sprite name, so "star_copy" yields "star".
    /// </summary>
    public static string GetSpriteName(UnityEngine.GameObject tmpGO){
        return tmpGO.GetComponent<UnityEngine.UI.Image>().sprite.name.Replace("_copy", string.Empty);
    }
    
    /// <summary>
    /// True when the point hits any of the panel resizer's three parts or the popup menu panel;
    /// with no GameButtonsPanel it is always false.
    /// </summary>
    public static bool GUIContainsPoint(UnityEngine.Vector3 point){
        if(null != GameButtonsPanel.Instance)
        {
            GUIPanelResizer panelResizer = GameButtonsPanel.Instance.gameObject.GetComponent<GUIPanelResizer>();
            PopupMenuPanelResizer popupMenuResizer = GameButtonsPanel.Instance.scrollMenu.GetComponent<PopupMenuPanelResizer>();
            bool ContainsPointButton = false || ElementContainsPoint(panelResizer.LeftPart, point) ||
                               ElementContainsPoint(panelResizer.CentralPart, point) ||
                               ElementContainsPoint(panelResizer.RightPart, point) || 
                               ElementContainsPoint(popupMenuResizer.Panel, point);
            return ContainsPointButton;
        }
        return false;
    }

    /// <summary>
    /// The bounds are the rect position offset by the world position and sized by sizeDelta. A hit
    /// is then checked against sprite alpha: with a 200 by 100 rect over a 100 by 50 texture, local
    /// point (40, 20) samples pixel (20, 10), and alpha below 0.1 counts as a miss. Elements
    /// without an Image accept any point inside the bounds.
    /// </summary>
    public static bool ElementContainsPoint(UnityEngine.GameObject element, UnityEngine.Vector3 point)
    {
        UnityEngine.RectTransform rectTransform = element.GetComponent<UnityEngine.RectTransform>();
        if(null != rectTransform){
            UnityEngine.Vector3 localPosition = rectTransform.position;
            UnityEngine.Vector2 rectCoords = rectTransform.rect.position;
            UnityEngine.Vector2 rectSize = rectTransform.sizeDelta;
            UnityEngine.Rect r = new UnityEngine.Rect(rectCoords + new UnityEngine.Vector2(localPosition.x, localPosition.y), rectSize);
            bool ContainsPointButton = r.Contains(point);
            if(ContainsPointButton)
            {
                UnityEngine.Vector2 localCoords = new UnityEngine.Vector2(point.x, point.y) - r.position;
                UnityEngine.UI.Image tmpImg = element.GetComponent<UnityEngine.UI.Image>();
                if(null != tmpImg){
                    UnityEngine.Vector2 spriteSize = new UnityEngine.Vector2(tmpImg.sprite.texture.width, tmpImg.sprite.texture.height);
                    float aspectWidthX = rectSize.x / spriteSize.x;
                    float aspectWidthY = rectSize.y / spriteSize.y;
                    UnityEngine.Vector2 spriteLocalCoords = new UnityEngine.Vector2(localCoords.x / aspectWidthX, localCoords.y / aspectWidthY);
                    if(tmpImg.sprite.texture.GetPixel((int)spriteLocalCoords.x, (int)spriteLocalCoords.y).a < 0.1f)
                        return false;
                    return true;
                }
                return true;
            }
            return false;
        }
        return false;
    }
    
    /// <summary>
    /// Steps down one size at a time from maxFont until the preferred width is below maxWidth or
    /// minFont is reached. minFont may therefore come back even when the text is still too wide,
    /// and a maxFont below minFont comes back unchanged. Destroy removes the temporary object only
    /// at the end of the frame.
    /// </summary>
    public static int GetOptimalFontSize(string textStr, UnityEngine.FontStyle style, float maxWidth, int minFont, int maxFont){
        int tmpFont = maxFont;
        UnityEngine.GameObject tempGO = new UnityEngine.GameObject("Temp");
        UnityEngine.UI.Text complexText = tempGO.AddComponent<UnityEngine.UI.Text>();
        complexText.font = UnityEngine.Resources.Load<UnityEngine.Font>(timetrap.domain.AppController.Instance.GUIParams.TextParams.DefaultFont);
        complexText.fontStyle = style;
        complexText.text = textStr;
        complexText.fontSize = tmpFont;
        float textWidth = complexText.preferredWidth;
        float textHeight = complexText.preferredHeight;
        while(textWidth >= maxWidth)
        {
            if(tmpFont <= minFont)
                break;
            tmpFont--;
            complexText.fontSize = tmpFont;
            textWidth = complexText.preferredWidth;
            textHeight = complexText.preferredHeight;
        }
        UnityEngine.Object.Destroy(tempGO);
        return tmpFont;
    }
}
