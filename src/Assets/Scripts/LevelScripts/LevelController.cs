/*
 * Scales its RectTransform so the level covers the screen, and redoes this whenever Update sees a
 * change in width, height or fullscreen state.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
    public float kZoom;
    public float cummulativeZoom = 1.0f;

    float deviceWidth, deviceHeight, zoomWidth, zoomHeight;
    GameObject UI;
    RectTransform level, background, uiRect;
    bool currentScreenState;

    void Awake()
    {
        currentScreenState = Screen.fullScreen;
        AdjustZooming();
    }

    void Update()
    {
        if (deviceHeight != Screen.height || deviceWidth != Screen.width || Screen.fullScreen != currentScreenState)
        {
            AdjustZooming();
        }
    }

    void AdjustZooming()
    {
        level = this.gameObject.GetComponent<RectTransform>();
        Rect levelRect = level.rect;
        deviceHeight = Screen.height;
        deviceWidth = Screen.width;
        currentScreenState = Screen.fullScreen;
        zoomWidth = deviceWidth / levelRect.width;
        zoomHeight = deviceHeight / levelRect.height;

        // The larger ratio wins, so the level covers the screen. A 1000×1000 level on 1920×1080
        // gives 1.92 and 1.08; 1.92 is chosen and the level becomes 1920×1920.
        kZoom = zoomHeight > zoomWidth ? zoomHeight : zoomWidth;

        // When a GameController with GameLogicDifference exists, the level is fitted to the height
        // only.
        if (GameObject.Find("GameController") != null && GameObject.Find("GameController").GetComponent<GameLogicDifference>() != null)
            kZoom = zoomHeight;

        // Each adjustment reads the rect left by the previous one, and this factor multiplies all
        // of them together.
        cummulativeZoom *= kZoom;

        level.sizeDelta = new Vector2(kZoom * levelRect.width, kZoom * levelRect.height);
    }
}
