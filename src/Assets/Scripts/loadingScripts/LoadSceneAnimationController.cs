/*
 * Drives a loading screen's animated elements and decides what happens when they finish. Awake
 * starts a timer after which skipping is allowed. Update turns a tap, or the moveNext flag that an
 * element raises, into NextKeypoint calls on every element in activeElements. Each element reports
 * back through CheckForEndOfAllAnimations, and once all have ended,
 * OpenLevelOrHidePrescriptCoroutine either moves to another level or hides the overlay.
 */
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LoadSceneAnimationController : MonoBehaviour {
    
    public GameObject activityIndicator;
    public List<GameObject> activeElements;
    /// <summary>
    /// An element sets this when a non-fixed keypoint finishes. Update then clears it and advances
    /// every element, but only once isSkipable is true, so an early request waits until then.
    /// </summary>
    public bool moveNext;
    public bool isAnimationEnded;
    public bool isSkipable;

    private bool loadSceneInProgress;

    void Awake () {

        // The list starts empty here, so any entries from the inspector are replaced; elements
        // added later are the only ones started or advanced.
        activeElements = new List<GameObject>();

        StartCoroutine(MakeSkipable());

    }

    public void StartAllAnimations () {
        foreach(GameObject g in activeElements) {
            g.GetComponent<LoadscreenImageAndTextManager>().StartAnimationCoroutine();
        }
    }

    void Update () {
        if((Input.GetButtonDown("Fire1") || moveNext)) {
            if(isSkipable) {
                Debug.Log("We move to next screen");
                moveNext = false;
                foreach(GameObject g in activeElements) {
                    g.GetComponent<LoadscreenImageAndTextManager>().NextKeypoint();
                }
            }
        }
    }

    public void CheckForEndOfAllAnimations() {
        int isEnded = 1;
        foreach(GameObject g in activeElements) {
            // Multiplies in a 1 or a 0 for each element, so the result stays 1 only when all of
            // them have ended. With three elements where the second is still running, 1*1*0*1
            // gives 0. An empty list leaves 1 and proceeds at once.
            isEnded *= g.GetComponent<LoadscreenImageAndTextManager>().isEnded ? 1 : 0;
        }
       
        if(isEnded == 1) {
            StartCoroutine(OpenLevelOrHidePrescriptCoroutine());
        }
    }

    IEnumerator MakeSkipable () {
        // Clicks are blocked after 0.05 s and skipping is enabled 2 s later, so taps cannot skip
        // during roughly the first 2.05 s.
        yield return new WaitForSeconds(0.05f);
        AppController.IgnoreClicking(true);
        yield return new WaitForSeconds(2f);
        isSkipable = true;
    }

    IEnumerator OpenLevelCoroutine () {

        activityIndicator.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        while(!isSkipable) {
            yield return new WaitForSeconds(0.1f);
        }
        // A different target level loads asynchronously unless a load has already started. On
        // build index 0 the last played level opens, with the final build scene sending the player
        // to level 1 and any value below 2 raised to 2. Reloading the current scene swaps
        // background music for menu music and opens level 1.
        if (AppController.Instance.LevelToLoad != SceneManager.GetActiveScene().buildIndex && !loadSceneInProgress) {
            StartCoroutine(LoadSceneAssync(AppController.Instance.LevelToLoad));
        } else if ((SceneManager.GetActiveScene().buildIndex == 0)) {
            if ((AppController.Instance.LastPlayedLevel + 1) == SceneManager.sceneCountInBuildSettings) {
                AppController.Instance.MoveToLevel(1);
            } else {
                if(AppController.Instance.LastPlayedLevel < 2){
                    AppController.Instance.LastPlayedLevel = 2;
                }
                AppController.Instance.MoveToLevel(AppController.Instance.LastPlayedLevel);
            }

        } else if (AppController.Instance.LevelToLoad == SceneManager.GetActiveScene().buildIndex) {
            AppController.Instance.AudioManager.fadeOut(AppController.Instance.AudioManager.BackgroundSource, 1f, 0);
            AppController.Instance.AudioManager.fadeIn(AppController.Instance.AudioManager.MenuSource, 2f, 0);
            AppController.Instance.MoveToLevel(1);
        }
    }

    IEnumerator OpenLevelOrHidePrescriptCoroutine () {
        
        AppController.IgnoreClicking(false);
        isAnimationEnded = true;

        // If the zoom info panel exists and its saved key is missing, the panel is told to wait
        // before setting up; once the key exists, the panel is switched off.
        if(GameObject.Find("ZoomInfoPanel") != null) {
            if(!PlayerPrefs.HasKey("zoomInfoPanelWasShown")) {
                GameObject.Find("ZoomInfoPanel").GetComponent<ZoomInfoManager>().waitBeforeSetup = true;
            }
            else {
                GameObject.Find("ZoomInfoPanel").SetActive(false);
            }
        }
        yield return null;

        if (SceneManager.GetActiveScene().buildIndex == 0) {
            if (AppController.Instance.LastPlayedLevel < 2) {
                AppController.Instance.LastPlayedLevel = 2;
            }
            AppController.Instance.MoveToLevel(AppController.Instance.LastPlayedLevel);
        } 
        else if ((SceneManager.GetActiveScene().buildIndex + 1) == SceneManager.sceneCountInBuildSettings) {
            AppController.Instance.AudioManager.fadeOut(AppController.Instance.AudioManager.BackgroundSource, 1f, 0);
            AppController.Instance.AudioManager.fadeIn(AppController.Instance.AudioManager.MenuSource, 2f, 0);
            AppController.Instance.MoveToLevel(1);
        } 
        else
        {
            // For any other scene the overlay's parent is hidden to reveal the level, and a
            // negative ItemScore for this scene keeps clicks blocked.
            if(AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemScore < 0) {
                AppController.IgnoreClicking(true);
            }
            
            gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    IEnumerator LoadSceneAssync(int index) {
        // This class never clears the flag, so after one asynchronous load begins,
        // OpenLevelCoroutine will not start another.
        loadSceneInProgress = true;
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(index);

        while(!asyncLoad.isDone) {
            yield return null;
        }
    }
}
