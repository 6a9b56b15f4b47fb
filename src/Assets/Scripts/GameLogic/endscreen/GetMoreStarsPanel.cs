/*
 * Shows a two-part message with the number of stars still missing, fades both parts in, and lets a
 * press dismiss it after one second, deactivating the panel half a second after the fade-out
 * starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GetMoreStarsPanel : MonoBehaviour
{
	public GameObject starsCountInfoText;
	public GameObject firstAchieveInfoText;

	private bool readyToSkip;

	public void StartGetMoreStarsPanel(){
		this.starsCountInfoText.GetComponentInChildren<Text>().text = LanguageController.Instance.GetString("You need %d more stars to open the next level").
																					Replace("%d", (timetrap.domain.AppController.GetMinStarsForLevel(timetrap.domain.AppController.GetLevelNameByIndex(SceneManager.GetActiveScene().buildIndex)) - PlayerPrefs.GetInt("starsCount")).ToString()).
																					Replace("\\u2605", '★'.ToString());

		starsCountInfoText.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
		starsCountInfoText.GetComponent<PanelFadeAnimationScript> ().openPanel = true;

		firstAchieveInfoText.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
		firstAchieveInfoText.GetComponent<PanelFadeAnimationScript> ().openPanel = true;

		StartCoroutine(SkipDialog ());
	}

	private IEnumerator SkipDialog(){
		yield return new WaitForSeconds (1.0f);

		// Until this is set, Update ignores presses, so the panel stays for at least one second.
		this.readyToSkip = true;

		yield return null;
	}


	// Update is called once per frame
	void Update () {
		// if there is a left mouse button down        
		if(Input.GetButtonDown("Fire1") && readyToSkip) {
			starsCountInfoText.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
			firstAchieveInfoText.GetComponent<PanelFadeAnimationScript>().hidePanel = true;

			StartCoroutine (CloseDialog ());

			// Cleared at once so further presses during the fade do not start CloseDialog again.
			readyToSkip = false;
		}
	}

	private IEnumerator CloseDialog(){
		yield return new WaitForSeconds (0.5f);

		gameObject.SetActive (false);

		yield return null;
	}
}
