/*
 * Tracks whether a UI drag is in progress on this object: Unity's drag events set dragging when a
 * drag begins and clear it when it ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseOverControl : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	public bool dragging;

	void Start()
	{
		dragging = false;
	}


	public void OnBeginDrag(PointerEventData data)
	{
		dragging = true;
	}

	public void OnEndDrag(PointerEventData _EventData)
	{
		dragging = false;
	}
}
