/*
 * Sizes the popup menu from half the width of GUIPanelResizer's left part, with a fixed 140:640
 * aspect, and parks it one popup height below the screen bottom. Either GUIPanelResizer calls
 * this, or Start does when initOnStart is set.
 */
using UnityEngine;

public class PopupMenuPanelResizer : MonoBehaviour
{

    public bool initOnStart;
    public GameObject Panel;

    private void Start()
    {
        if(initOnStart)
            this.InitPopupMenuPanelResizer();
    }

    public void InitPopupMenuPanelResizer()
    {
        // For example, a left part 300 px wide gives a popup of 150 × 685.7.
        float popupWidth = GameObject.Find("GuiPanel").GetComponent<GUIPanelResizer>().LeftPart.GetComponent<RectTransform>().sizeDelta.x / 2;
        float popupHeight = popupWidth * 640.0f / 140;

        RectTransform trans = gameObject.GetComponent<RectTransform>();
        trans.sizeDelta = new Vector2(popupWidth, popupHeight);
        trans.position = new Vector3(0, -popupHeight, trans.position.z);
    }
}
