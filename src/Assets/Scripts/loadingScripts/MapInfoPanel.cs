/*
 * Shows the map and time-jump hints only until they are dismissed once. After that, a saved key
 * hides the panel; until then, the panel waits for the loading panel to go, opens the menu, and
 * after 2 s lets a tap dismiss it and save the key.
 */
using System.Collections;
using timetrap.domain;
using UnityEngine;
using System.Collections.Generic;

public class MapInfoPanel : MonoBehaviour {

	public GameObject mapInfo;
	public GameObject timeJumpInfo;

	private bool readyToSkip;

	void Start () {
        if (!PlayerPrefs.HasKey("mapInfoPanelShown")) {
            StartCoroutine(MapInfoCoroutine());
        } 
        else {
            gameObject.SetActive(false);
        }
    }

	void Update () {
		if(Input.GetButtonDown("Fire1") && readyToSkip) {
			PlayerPrefs.SetInt("mapInfoPanelShown", 1);
			gameObject.SetActive(false);
		}
	}

	IEnumerator MapInfoCoroutine () {
		// GameObject.Find returns only active objects, so a deactivated loading panel counts as
		// gone; the check runs once per second.
		while(GameObject.Find("LoadscreenPanel") != null) {
			yield return new WaitForSeconds(1f);
		}
		yield return new WaitForSeconds(1f);
		GameButtonsPanel.Instance.Menu();

		while(GameButtonsPanel.Instance.moveScrollBar) {yield return null;}

		mapInfo.SetActive(true);
		timeJumpInfo.SetActive(true);

		yield return new WaitForSeconds(2f);
		readyToSkip = true;
	}
}
