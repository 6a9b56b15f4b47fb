/*
 * Routes a tap on a left or right background to the nearest active item. OnBackgroundTap maps the
 * pointer into this rect's local space and derives a half-centimetre tolerance from screen DPI and
 * local scale. It then hands both to ProcessForFindScene, which gathers candidates from the
 * GameLogicFind, GameLogicFindPair and GameLogicDifference singletons, or uses the scene's
 * "Button" when there are none. That method picks the candidate whose rect lies nearest the tap.
 * If it is within tolerance and CheckPointForRaycastMask accepts the point, the candidate's Button
 * onClick is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

public class BackCatcher : MonoBehaviour {


    /// <summary>
    /// Camera used to map screen taps into this rect; Awake picks it by tag and leaves it null for
    /// any other tag.
    /// </summary>
    private Camera activeCamera;
    private bool isPanorama;


    private void Awake()
    {
        if (this.gameObject.tag == "LeftBackground")
        {
            activeCamera = GameObject.Find("CameraLeft").GetComponent<Camera>();
        }

        if (this.gameObject.tag == "RightBackground")
        {
            activeCamera = GameObject.Find("CameraRight").GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Candidate order matters: Find items first, then FindPair items, then Difference items. On
    /// equal distance the earlier candidate wins because the comparison below is strict.
    /// </summary>
    void ProcessForFindScene(Vector2 tapLocalPosition, float criticalDistance)
    {
        float nearestHitLen = float.MaxValue;
        GameObject nearestObj = null;

        List<GameObject> activeFindItems = new List<GameObject>();

        if (GameLogicFind.Instance != null && GameLogicFind.Instance.activeItems != null)
        {
            for (int i = 0; i < GameLogicFind.Instance.activeItems.Count; ++i)
            {
                GameObject objToCheck = GameLogicFind.Instance.activeItems[i].gameObject;
                if (objToCheck != null)
                {
                    activeFindItems.Add(objToCheck);
                }
            }
        }

        if (GameLogicFindPair.Instance != null && GameLogicFindPair.Instance.activeItems != null)
        {
            for (int i = 0; i < GameLogicFindPair.Instance.activeItems.Count; ++i)
            {
                GameObject objToCheck = GameLogicFindPair.Instance.activeItems[i].gameObject;
                if (objToCheck != null)
                {
                    activeFindItems.Add(objToCheck);
                }
            }
        }

        // Both Difference lists must be non-null, but only the list matching this background's tag
        // is added, so each side only hits its own elements.
        if (GameLogicDifference.Instance != null && GameLogicDifference.Instance.selectedElementsLeft != null && GameLogicDifference.Instance.selectedElementsRight != null)
        {
            if (this.gameObject.tag == "LeftBackground")
            {
                for (int i = 0; i < GameLogicDifference.Instance.selectedElementsLeft.Count; ++i)
                {
                    GameObject objToCheck = GameLogicDifference.Instance.selectedElementsLeft[i].gameObject;
                    if (objToCheck != null)
                    {
                        activeFindItems.Add(objToCheck);
                    }
                }
            }

            if (this.gameObject.tag == "RightBackground")
            {
                for (int i = 0; i < GameLogicDifference.Instance.selectedElementsRight.Count; ++i)
                {
                    GameObject objToCheck = GameLogicDifference.Instance.selectedElementsRight[i].gameObject;
                    if (objToCheck != null)
                    {
                        activeFindItems.Add(objToCheck);
                    }
                }
            }
        }

        if (activeFindItems.Count == 0)
        {
            // If there is no selected items - just check if Button can be pressed            
            GameObject btn = GameObject.Find("Button");
            // The fallback is found by the exact name "Button" and is used only when it is active
            // and its Button is interactable.
            if (btn && btn.activeSelf)
            {
                Button btn_comp = btn.GetComponent<Button>();
                if (btn_comp != null && btn_comp.interactable)
                {
                    activeFindItems.Add(btn);
                }
            }
        }

        for (int i = 0; i < activeFindItems.Count; ++i)
        {
            GameObject objToCheck = activeFindItems[i];
            if (objToCheck != null)
            {
                // Each candidate needs a RectTransform whose parent is also a RectTransform, or
                // the cast throws. Adding pivot times size moves the origin from the parent's
                // pivot to its pivot-(0,0) corner, the same shift OnBackgroundTap applies to the
                // tap.
                RectTransform objRect = objToCheck.GetComponent<RectTransform>();
                RectTransform objParentRect = (RectTransform)objRect.parent;
                Vector2 objParentTopLeft = new Vector2(objRect.localPosition.x + objParentRect.pivot.x * objParentRect.rect.width, objRect.localPosition.y + objParentRect.pivot.y * objParentRect.rect.height);

                // These are the item's min and max x and y edges in that corner-based space; the
                // "T" value holds the smaller y and "B" the larger.
                float objLChordPoint = objParentTopLeft.x - objRect.pivot.x * objRect.rect.width;
                float objRChordPoint = objLChordPoint + objRect.rect.width;
                float objTChordPoint = objParentTopLeft.y - objRect.pivot.y * objRect.rect.height;
                float objBChordPoint = objTChordPoint + objRect.rect.height;

                // Distance from tap to rectangle of our object
                float tapDistToLeftOrRight = 0;
                // Each axis gap is zero when the tap lies between the two edges, so a tap inside
                // the rect scores 0. Example: edges x 100..200 and y 50..80 with a tap at (230,
                // 40) give gaps of 30 and 10.
                if (tapLocalPosition.x < objLChordPoint)
                    tapDistToLeftOrRight = objLChordPoint - tapLocalPosition.x;
                else if (tapLocalPosition.x > objRChordPoint)
                    tapDistToLeftOrRight = tapLocalPosition.x - objRChordPoint;

                float tapDistToTopOrBottom = 0;
                if (tapLocalPosition.y < objTChordPoint)
                    tapDistToTopOrBottom = objTChordPoint - tapLocalPosition.y;
                else if (tapLocalPosition.y > objBChordPoint)
                    tapDistToTopOrBottom = tapLocalPosition.y - objBChordPoint;

                float distToObj = tapDistToLeftOrRight * tapDistToLeftOrRight +
                    tapDistToTopOrBottom * tapDistToTopOrBottom;
                // Squared values of 1 or less are kept unrooted; both forms are then at most 1, so
                // this only matters below one unit. Example: gaps 30 and 10 give 1000, rooted to
                // about 31.6.
                if (distToObj > 1.0f)
                {
                    distToObj = Mathf.Sqrt(distToObj);
                }

                if (distToObj < nearestHitLen)
                {
                    nearestHitLen = distToObj;
                    nearestObj = objToCheck;
                }
            }
        }

        // Three outcomes: nothing to test, nearest item within tolerance (mask-checked, then
        // clicked), or nearest item too far (logged only).
        if (nearestObj == null)
        {
            NortevikUtils.NortevikDebugWarning("CATCHER : no items to check");
        }
        else if (nearestHitLen < criticalDistance)
        {
            NortevikUtils.NortevikDebugWarning("CATCHER : selected item " + nearestObj.name + " dst="+ nearestHitLen + " critical="+criticalDistance);

            if (CheckPointForRaycastMask(nearestObj, tapLocalPosition))
            {
                // An item without a Button can pass the mask test and still have nothing invoked.
                Button btn = nearestObj.GetComponent<Button>();
                if (btn)
                {
                    btn.onClick.Invoke();
                }
            }
            else
            {
                NortevikUtils.NortevikDebugWarning("We checked nearest to tap point in texture and nearest point to it, and they are all transparent");
            }
        }
        else
        {
            NortevikUtils.NortevikDebugWarning("CATCHER : nearest item " + nearestObj.name + 
                " dst=" + nearestHitLen + " critical=" + criticalDistance);
        }
    }

    /// <summary>
    /// Clamps the point into the target's rect, computed as in ProcessForFindScene, and turns it
    /// into an offset from the rect's min corner. A tap just outside the item is therefore tested
    /// at the nearest edge. Example: rect x 100..200 and point x 250 clamps to 200 and becomes
    /// local x 100. With no RaycastMask component the result is false, so no click follows.
    /// </summary>
    private bool CheckPointForRaycastMask(GameObject target, Vector2 point)
    {
        RectTransform objRect = target.GetComponent<RectTransform>();
        RectTransform objParentRect = (RectTransform)objRect.parent;
        Vector2 objParentTopLeft = new Vector2(objRect.localPosition.x + objParentRect.pivot.x * objParentRect.rect.width, objRect.localPosition.y + objParentRect.pivot.y * objParentRect.rect.height);

        float objLChordPoint = objParentTopLeft.x - objRect.pivot.x * objRect.rect.width;
        float objRChordPoint = objLChordPoint + objRect.rect.width;
        float objTChordPoint = objParentTopLeft.y - objRect.pivot.y * objRect.rect.height;
        float objBChordPoint = objTChordPoint + objRect.rect.height;

        float nClampedX = Mathf.Max(point.x, objLChordPoint);
        nClampedX = Mathf.Min(nClampedX, objRChordPoint);
        float nClampedY = Mathf.Max(point.y, objTChordPoint);
        nClampedY = Mathf.Min(nClampedY, objBChordPoint);

        Vector2 nClampedPt = new Vector2(nClampedX, nClampedY);

        Vector2 lClampedPtLocal = new Vector2(nClampedX - objLChordPoint, nClampedY - objTChordPoint);

        RaycastMask raycastMask = target.GetComponent<RaycastMask>();
        if (raycastMask != null)
        {
            return raycastMask.IsRaycastLocationValid(lClampedPtLocal, Camera.main, true);
        }
        
        return false;
    }

    public void OnBackgroundTap()
    {
        // On touch devices that simulate the mouse, the primary touch is reported through this
        // same position.
        Vector3 mousePos = Input.mousePosition;

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, mousePos, activeCamera, out localPos);

        RectTransform currentTransform = (RectTransform)transform;

        // Shifts the local point from this rect's pivot to its pivot-(0,0) corner, the origin the
        // item edges are measured from.
        Vector2 topLeftCanvas = new Vector2(localPos.x + currentTransform.pivot.x * currentTransform.rect.width, localPos.y + currentTransform.pivot.y * currentTransform.rect.height);

        // Two screen points 100 pixels apart are mapped into local space to measure local units
        // per screen pixel; a 50-unit local gap gives 0.5.
        Vector2 testpoint1 = new Vector2(100, 200);
        Vector2 localPos1;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, testpoint1, activeCamera, out localPos1);

        Vector2 testpoint2 = new Vector2(200, 200);
        Vector2 localPos2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, testpoint2, activeCamera, out localPos2);

        float pt100distance = Vector2.Distance(localPos1, localPos2) / 100;

        // Screen.dpi is 0 when the platform cannot report it, so 240 is assumed; the value is then
        // clamped to 40..640.
        float currDPICompensation = Screen.dpi;
        if (currDPICompensation == 0)
        {
            currDPICompensation = 240f;
        }

        if (currDPICompensation < 40f)
        {
            currDPICompensation = 40f;
        }

        if (currDPICompensation > 640f)
        {
            currDPICompensation = 640f;
        }

        // Local units per inch, then per centimetre, then half a centimetre. Example: 320 dpi at
        // 0.5 units per pixel gives 160, about 63, and a tolerance of about 31.5 units.
        float pixelsPerInch = currDPICompensation * pt100distance;
        float pixelsPerSantimetrs = (pixelsPerInch / 2.54f);
        float criticalDistance = pixelsPerSantimetrs * 0.5f;

        // Taps are processed only when an object named "GameController" exists.
        var gameObjectController = GameObject.Find("GameController");
        if (gameObjectController)
        {
            ProcessForFindScene(topLeftCanvas, criticalDistance);
        }
    }
}
