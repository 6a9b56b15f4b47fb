/*
 * Keeps two scroll views level: a dragged side copies its normalized position to the other, and
 * the left side also copies while GameLogicDifference reports moving.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollToFinger : MonoBehaviour
{
    public ScrollRect levelLeft;
    public ScrollRect levelRight;

    public void ScrollFingerLeft()
    {
        if(levelLeft.gameObject.GetComponent<MouseOverControl>().dragging || ((GameLogicDifference.Instance) && GameLogicDifference.Instance.moving))
            levelRight.normalizedPosition = levelLeft.normalizedPosition;
    }
    public void ScrollFingerRight()
    {
        if (levelRight.gameObject.GetComponent<MouseOverControl>().dragging)
            levelLeft.normalizedPosition = levelRight.normalizedPosition;
    }
}
