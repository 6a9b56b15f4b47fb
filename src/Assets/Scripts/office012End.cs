/*
 * Drives the end of this office level. Start records target positions 37.5 units outward from the
 * two boxes and fills the text from the localization manager. EndGame slides both boxes toward
 * those targets for two seconds and then enables the module button. PickModule awards three stars
 * and loads the next level.
 */
using UnityEngine;
using System.Collections;
using timetrap;
using timetrap.domain;

public class office012End : MonoBehaviour {

	public static office012End Instance;
	public GameObject leftbox;
	public GameObject rightbox;
	public GameObject modul;
	public GameObject key1;
	public GameObject key2;

	private Vector3 leftboxPos;
	private Vector3 rightboxPos;

	[SerializeField]
	private UnityEngine.UI.Text text;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		if(leftbox != null)
		{
			// Targets use anchored UI coordinates; they are only computed when leftbox is set, and
			// rightbox is assumed present alongside it.
			leftboxPos = new Vector3(leftbox.GetComponent<RectTransform>().anchoredPosition.x - 37.5f, leftbox.GetComponent<RectTransform>().anchoredPosition.y, 0);
			rightboxPos = new Vector3(rightbox.GetComponent<RectTransform>().anchoredPosition.x + 37.5f, rightbox.GetComponent<RectTransform>().anchoredPosition.y, 0);
		}

		if(text != null)
		{
			text.text = LocalizationManager.Instance.str;
		}
	}
	
	public IEnumerator EndGame()
	{
		float time = 2;
		while(time > 0)
		{
			// At 24 units per second the 37.5-unit move takes about 1.56 seconds, so both boxes
			// reach their targets within the 2-second loop.
			leftbox.GetComponent<RectTransform>().anchoredPosition = Vector3.MoveTowards(leftbox.GetComponent<RectTransform>().anchoredPosition, leftboxPos, Time.deltaTime * 24);
			// Only the right box's x is carried over; its y and z are snapped to the target each
			// frame.
			rightbox.GetComponent<RectTransform>().anchoredPosition = Vector3.MoveTowards(new Vector3(rightbox.GetComponent<RectTransform>().anchoredPosition.x, rightboxPos.y, rightboxPos.z), rightboxPos, Time.deltaTime * 24);
			time -= Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		modul.GetComponent<UnityEngine.UI.Button>().interactable = true;

		yield return new WaitForSeconds(Time.deltaTime);
	}

	public void PickModule()
	{
		// Stars are recorded for the current build index before moving to the next index.
		AppController.SetStarsForLevel (Application.loadedLevel, 3);
		AppController.Instance.MoveToLevel (Application.loadedLevel + 1, true);
	}
}
