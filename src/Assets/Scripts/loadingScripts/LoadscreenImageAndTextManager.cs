/*
 * Animates one loading-screen element (an image, a text, or an image with a child text) through
 * keypointsList, one keypoint at a time. Initialize caches the components and must run before
 * StartAnimationCoroutine, which halts any running keypoint and starts MoveToNextKeypoint for the
 * current index. Each keypoint interpolates alpha, scale and position frame by frame, or waits for
 * a skip request. NextKeypoint, called by the parent LoadSceneAnimationController, queues those
 * requests in tryToIncreaseIndex. When the list runs out, the element marks itself ended and asks
 * the parent whether every element is done.
 */
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class LoadscreenImageAndTextManager : MonoBehaviour {
    private Image thisImage;
    private Text thisText;
    private RectTransform thisRect;
    public GameObject textGO;

    public bool isImage;
    public bool isText;
    public bool isImageWithText;

    public List<Keypoint> keypointsList = new List<Keypoint>();

    private int currentKeypointIndex;
    /// <summary>
    /// Counts pending skip requests from NextKeypoint; each is consumed when a keypoint advances
    /// early.
    /// </summary>
    private int tryToIncreaseIndex;

    public bool isEnded;
    public bool skipTillNextTimeWait;
    private bool ignoreFirstTap;

    /// <summary>
    /// The original text colour, kept so that alpha changes preserve its RGB.
    /// </summary>
    private Color thisTextcolor;

    public Vector3 startPosition;
    /// <summary>
    /// Holds the previous move target. Targets are stored negated, so after a fixed move the
    /// anchored position ends at -fromPosition.
    /// </summary>
    public Vector3 fromPosition;

    // Use this for initialization
    public void Initialize () {
        if(isImage) {
            thisImage = GetComponent<Image>();
        }

        if (isText) {
            thisText = GetComponent<Text>();
            thisTextcolor = thisText.color;
        }
        
        if(isImageWithText) {
            thisImage = GetComponent<Image>();
            thisText = textGO.GetComponent<Text>();
            thisTextcolor = thisText.color;
        }

        thisRect = GetComponent<RectTransform>();
    }

    public void StartAnimationCoroutine () {
        // Stops every coroutine on this component, including a keypoint in progress, so only one
        // keypoint drives the element; an index past the end marks it ended instead.
        StopAllCoroutines();
     
        if (currentKeypointIndex < keypointsList.Count) {
            StartCoroutine(MoveToNextKeypoint(keypointsList[currentKeypointIndex]));
        } else {
            isEnded = true;
            // Expects the parent RectTransform to carry the LoadSceneAnimationController.
            gameObject.GetComponent<RectTransform>().parent.GetComponent<LoadSceneAnimationController>().CheckForEndOfAllAnimations();
        }
    }

    public void NextKeypoint () {
        tryToIncreaseIndex ++;
        skipTillNextTimeWait = true;
    }

    private IEnumerator MoveToNextKeypoint (Keypoint currentKeypoint) {

        // A zero-duration keypoint holds indefinitely, checking each frame for a pending skip
        // request before advancing.
        if (currentKeypoint.deltaTime == 0) {
            while (true) {
                if (tryToIncreaseIndex > 0) {
                    currentKeypointIndex ++;
                    skipTillNextTimeWait = false;
                    tryToIncreaseIndex --;
                    StartAnimationCoroutine();
                }
                yield return null;
            }
        } else {

            // One step runs per frame, with about 30 steps per second of deltaTime. For example,
            // deltaTime 0.5 gives 15 steps, and moving alpha from 0 to 1 then adds 1/15 per frame.
            int countSteps = Mathf.CeilToInt(currentKeypoint.deltaTime * 30);

            float currentAlpha = 0;
            float currentScale = 0;

            float alphaStep = 0;
            float scaleStep = 0;

            if (isImage || isImageWithText) {
                currentAlpha = thisImage.color.a;
            }

            // A text element reads alpha from its Text after the image check, so isText wins if
            // both flags are set.
            if (isText) {
                currentAlpha = thisText.color.a;
            }

            currentScale = thisRect.localScale.x;

            // A value of -1 in alpha, scale or a pos component means the current value is kept.
            if (currentKeypoint.alpha != -1) {
                alphaStep = (currentKeypoint.alpha - currentAlpha) / countSteps;
            } else {
                alphaStep = 0;
            }

            if (currentKeypoint.scale != -1) {
                scaleStep = (currentKeypoint.scale - currentScale) / countSteps;
            } else {
                scaleStep = 0;
            }
            Vector3 toPosition = new Vector3();
            Vector2 difference = new Vector2();

            bool doMove = false;

            // A single -1 coordinate falls back to startPosition. For example, with startPosition
            // (100,0), pos (40,-1) becomes (40,0). Without delta flags, toPosition is (60,0); from
            // fromPosition (100,0), each of 15 steps subtracts (-40/15,0), moving the anchored x
            // from -100 to -60.
            if (currentKeypoint.pos != new Vector3(-1, -1, -1)) {
                
                currentKeypoint.pos = new Vector3(
                    currentKeypoint.pos.x == -1 ? startPosition.x : currentKeypoint.pos.x,
                    currentKeypoint.pos.y == -1 ? startPosition.y : currentKeypoint.pos.y,
                    0);
                Debug.Log ("currentKeypoint.pos : " + currentKeypoint.pos);
                doMove = true;
                
                toPosition = new Vector3(
                    (currentKeypoint.isDeltaDistanceX == 1 ? fromPosition.x : startPosition.x) - 
                    currentKeypoint.pos.x,
                     (currentKeypoint.isDeltaDistanceY == 1 ? fromPosition.y : startPosition.y) - 
                    currentKeypoint.pos.y,
                    0);

                difference = new Vector2((toPosition.x - fromPosition.x) / countSteps, (toPosition.y - fromPosition.y) / countSteps);
                fromPosition = toPosition;
            }

            if (!skipTillNextTimeWait) {
                for (int i = 0; i < countSteps; i++) {
                    
                    // On a non-fixed keypoint, a pending request jumps straight to the next
                    // keypoint.
                    if (tryToIncreaseIndex > 0 && !currentKeypoint.isFixed) {
                        tryToIncreaseIndex --;
                        currentKeypointIndex ++;
                        StartAnimationCoroutine();
                        
                    }

                    // Only fixed keypoints animate alpha and scale, and the image's RGB is forced
                    // to white while doing so.
                    if (currentKeypoint.isFixed) {

                        float tmpScale = currentScale + scaleStep * (i + 1);

                        if (isImage || isImageWithText) {
                            thisImage.color = new Color(1f, 1f, 1f, currentAlpha + alphaStep * (i + 1));
                        }
                        if (isText || isImageWithText) {
                            thisText.color = new Color(thisTextcolor.r, thisTextcolor.g, thisTextcolor.b, currentAlpha + alphaStep * (i + 1));
                        }

                        thisRect.localScale = new Vector3(tmpScale, tmpScale, tmpScale);
                        
                        // A skip during a fixed keypoint breaks out of the loop, and the block
                        // below snaps to the final values.
                        if (tryToIncreaseIndex > 0) { break; }
                        
                    }
                    if (doMove) {
                        thisRect.anchoredPosition -= new Vector2(difference.x, difference.y);
                    }

                    yield return null;
                }
            } else if (skipTillNextTimeWait && !currentKeypoint.isFixed) {
              
                // A non-fixed keypoint reached while skipping only waits out its step count
                // without animating, leaving early on the next request.
                for (int i = 0; i < countSteps; i++) {
                    if (tryToIncreaseIndex > 0) {
                        skipTillNextTimeWait = false;
                        tryToIncreaseIndex --;
                        currentKeypointIndex ++;
                        StartAnimationCoroutine();
                        
                    }
                    yield return null;
                }

            }

            // Sets fixed keypoints to their exact targets, which also completes one that a skip
            // cut short.
            if (currentKeypoint.isFixed) {
                if (isImage || isImageWithText) {
                    if (currentKeypoint.alpha != -1) {
                        thisImage.color = new Color(1f, 1f, 1f, currentKeypoint.alpha);
                    }
                }

                if (isText || isImageWithText) {
                    if (currentKeypoint.alpha != -1) {
                        thisText.color = new Color(thisTextcolor.r, thisTextcolor.g, thisTextcolor.b, currentKeypoint.alpha);
                    }
                }

                if (currentKeypoint.scale != -1) {
                    thisRect.localScale = new Vector3(currentKeypoint.scale, currentKeypoint.scale, currentKeypoint.scale);
                }

                if(doMove) {
                    thisRect.anchoredPosition = new Vector2(-toPosition.x, -toPosition.y);
                }
                
            }
        }

        currentKeypointIndex ++;
    
        if (!currentKeypoint.isFixed) {
            // Finishing a non-fixed keypoint raises moveNext, so once skipping is allowed the
            // controller calls NextKeypoint on every element and they advance together.
            GetComponent<RectTransform>().parent.GetComponent<LoadSceneAnimationController>().moveNext = true;
            yield return new WaitForEndOfFrame();
            // Consumes one pending request, if any, before starting the next keypoint.
            if (tryToIncreaseIndex > 0) {
                tryToIncreaseIndex --;
            }
            StartAnimationCoroutine();
        }
        else {
            StartAnimationCoroutine();
        }

        
    }
}
