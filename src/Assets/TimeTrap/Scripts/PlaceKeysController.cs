/*
 * Marks the key slot under the mouse as the current target on TransformKeys, and clears it when
 * the mouse leaves.
 */
using UnityEngine;


public class PlaceKeysController : MonoBehaviour {
	public static PlaceKeysController Instance;
	public GameObject keyAtThePlace;
	public string waitID;
	public void OnMouseEnter(){

		Instance = this;

		if (null != TransformKeys.Instance) {
			TransformKeys.Instance.mouseOverPosition = this.gameObject;
		}
	}

	public void OnMouseExit()
    {
        StartCoroutine(OnMouseExitCoroutine());
        
    }

    System.Collections.IEnumerator OnMouseExitCoroutine()
    {
        // Waiting until frame end lets another slot's OnMouseEnter claim mouseOverPosition first,
        // so it is cleared only if it still points at this slot.
        yield return new WaitForEndOfFrame();

        Instance = this;

        if (TransformKeys.Instance && TransformKeys.Instance.mouseOverPosition == this.gameObject)
        {
            TransformKeys.Instance.mouseOverPosition = null;
        }
    }
}
