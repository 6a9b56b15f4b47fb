/*
 * Holds an inspector-assigned sprite; its click handler does nothing.
 */
using UnityEngine;

public class TextPrefabController : MonoBehaviour {

	public Sprite sprite;

	public void OnClickLightItem()
	{
	}
}
