/*
 * Shows a zoom hint panel. When waitBeforeSetup is set, the next Update blocks clicks, enables the
 * image and animator, picks a mouse-wheel or touch sprite, and records in PlayerPrefs that the
 * panel was shown. The close button becomes usable after one second, and the panel closes itself
 * four seconds after that. Closing plays an animation, then restores clicking and deactivates the
 * object after one more second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ZoomInfoManager : MonoBehaviour {
	public Sprite wheelZoom, touchZoom;
	public bool waitBeforeSetup;
	public GameObject zoomImage, closeButton;


	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (waitBeforeSetup) {
            timetrap.domain.AppController.IgnoreClicking(true);
            gameObject.GetComponent<Image> ().enabled = true;
			gameObject.GetComponent<Animator> ().enabled = true;
			SetupInfoPanel();
			// Cleared so that setup runs once each time the flag is raised.
			waitBeforeSetup = false;
		}
	}

    public void SetupInfoPanel() {
        PlayerPrefs.SetInt("zoomInfoPanelWasShown", 1);

        if (Input.mousePresent) {
            zoomImage.GetComponent<Image>().sprite = wheelZoom;
        }else {
            zoomImage.GetComponent<Image>().sprite = touchZoom;
        }
        StartCoroutine(ReadyToClose());
    }

    IEnumerator ReadyToClose() {
        yield return new WaitForSeconds(1f);
        closeButton.GetComponent<Button>().interactable = true;
        yield return new WaitForSeconds(4f);
        CloseButton();
    }

    public void CloseButton() {
		// Stops the auto-close timer so that a manual close does not run the closing sequence
		// twice. This happens before the new coroutine starts, so that coroutine is not stopped.
		StopAllCoroutines();
        gameObject.GetComponent<Animator>().SetTrigger("closeZoomInfoPanel");
        StartCoroutine(ClosePanelAfterSecond());
        closeButton.GetComponent<Button>().interactable = false;
    }
    
    IEnumerator ClosePanelAfterSecond() {
        yield return new WaitForSeconds(1f);
        timetrap.domain.AppController.IgnoreClicking(false);
        gameObject.SetActive(false);
    }
}
