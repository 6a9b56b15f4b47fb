/*
 * Waits one frame after Start, then records the current size and resizes the puzzle to a working
 * height. That height comes from LevelCanvas's reference height and the parent's bottom anchor.
 * Width keeps the original aspect, the anchors are centred, and kZoom becomes the ratio of the
 * screen height to the new height.
 */
using System.Collections;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PuzzleResiser : MonoBehaviour
{
    public float kZoom = 1.1f;
    float width;
    float height;
    float deviceWidth;
    float deviceHeight;
    RectTransform rect;

    void Start()
    {
        StartCoroutine(LateStart());
    }

    IEnumerator LateStart()
    {
        // Yielding one frame means the size is read after the Start methods of that frame have
        // run.
        yield return null;
        rect = this.gameObject.GetComponent<RectTransform>();
        width = rect.sizeDelta.x;
        height = rect.sizeDelta.y;
        ResetSize();
    }


    void ResetSize()
    {
        // The factor is 1 except in "snakesafe". There it is 2 below 3 inches and 0.95 above 7
        // inches, and linear between. At 5 inches: (7·2 − 3·0.95 − 1.05·5) / 4 = 5.9 / 4 = 1.475.
        float epsilonScreenMatter = 1.0f; // for time snake safe level only

        if (SceneManager.GetActiveScene().name == "snakesafe")
        {
            float minHeightInInch = 3.0f;
            float maxHeightInInch = 7.0f;
            float minSize = 2f;
            float maxSize = 0.95f;

            float screenHeightInInchs = AppController.Instance.GUIParams.ScreenHeightInInchs;

            if (screenHeightInInchs < minHeightInInch)
                epsilonScreenMatter = minSize;
            else if (screenHeightInInchs > maxHeightInInch)
                epsilonScreenMatter = maxSize;
            else
                epsilonScreenMatter = (maxHeightInInch * minSize - minHeightInInch * maxSize + ((maxSize - minSize) * screenHeightInInchs)) / (maxHeightInInch - minHeightInInch);
        }

        // For example, reference height 1080, parent anchorMin.y 0.1 and factor 1 give a working
        // height of 972. An 800×600 puzzle then becomes 1296×972, and on a 1080 px screen kZoom is
        // about 1.11.
        float workingHeight = GameObject.Find("LevelCanvas").GetComponent<CanvasScaler>().referenceResolution.y *
            (1.0f - rect.parent.GetComponent<RectTransform>().anchorMin.y) * epsilonScreenMatter;

        Debug.Log("workingHeight = " + workingHeight);
        float workingWidth = width * workingHeight / height;
        kZoom = Screen.height / workingHeight;
        rect.sizeDelta = new Vector2(workingWidth, workingHeight);
        rect.anchorMin = new Vector2(0.5f, 0.5f);
        rect.anchorMax = new Vector2(0.5f, 0.5f);
    }
}
