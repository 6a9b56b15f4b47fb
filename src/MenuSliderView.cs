/*
 * On Start, moves the attached Scrollbar to the position stored in the player's MenuScrollBar
 * value.
 */
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;

public class MenuSliderView : MonoBehaviour {
	private Scrollbar _slider;

	// Use this for initialization
	void Start () {
		_slider = GetComponent<Scrollbar>();
		_slider.value = AppController.Instance.nortevikPlayer.MenuScrollBar;
	}
}
