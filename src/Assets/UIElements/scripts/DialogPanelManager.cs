/*
 * Drives a simple modal message panel. Awake caches the Text components, localizes the OK label
 * and starts the fade-in. SetDialog fills the title and body from localization keys. OkButton
 * plays a click, fades the panel out and destroys it half a second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using timetrap.domain;

public class DialogPanelManager : MonoBehaviour 
{
	public GameObject titleText;
	public GameObject infoText;
	public GameObject okButton;

	Text titleTextText;
	Text infoTextText;
	Text okButtonText;

	void Awake() 
	{
		titleTextText = titleText.GetComponent<Text>();
		infoTextText = infoText.GetComponent<Text>();
		okButtonText = okButton.GetComponentInChildren<Text>();
		okButtonText.text = LanguageController.Instance.GetString("alert_ok");


		GetComponent<PanelFadeAnimationScript> ().openPanel = true;
	}
	
	/// <summary>
	/// Both arguments are localization keys, not display text, and each is passed through
	/// LanguageController.GetString.
	/// </summary>
	public void SetDialog(string title, string info)
	{
		titleTextText.text = LanguageController.Instance.GetString(title);
		infoTextText.text = LanguageController.Instance.GetString(info);
	}
	
	public void OkButton() 
	{
		AppController.Instance.AudioManager.PlayMenuButton();
		gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		StartCoroutine(CloseDialog());
	}
	
	/// <summary>
	/// This destroys the panel instead of deactivating it, so each dialog instance can be closed
	/// only once.
	/// </summary>
	IEnumerator CloseDialog() {
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
		
		yield return null;
	}
}
