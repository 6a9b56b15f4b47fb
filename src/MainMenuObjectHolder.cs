/*
 * Exposes a cross-promo panel GameObject reference, settable in the Unity inspector.
 */
using timetrap.domain;
using UnityEngine;

public class MainMenuObjectHolder : MonoBehaviour {	
	public GameObject CrossPromoPanel;

}
