/*
 * Lays a row of UI buttons side by side in a scrolling panel. Every frame it turns and shrinks
 * each button by its horizontal distance from a center marker and brings the nearest to the front.
 * While not dragging, it eases the panel toward that button. StartDrag and EndDrug switch the
 * easing off and on, and GoToButton fixes the target index instead of using the nearest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class CoverFlowScroll : MonoBehaviour
{
	
	//ScrollRect
	public RectTransform scrollPanel;

	public List<GameObject> buttonsArray;

	public RectTransform center;

	public int distanceBetweenButtons;

	public int spacingBetweenButtons;

	public int startButtonIndex;

	/// <summary>
	/// Signed world-space offset of each button from center, refreshed every frame.
	/// </summary>
	private float[] distance;
	private bool dragging;
	public int minDistanceButtonIndex;
	
	public float maxAngle = 89;
	public float angleChangeSpeed = 10f;
	public float minScale = 0.4f;
	public float scaleChangeSpeed = 10f;
	public float lerpSpeed = 100f;
	private bool targetNearestButton = true;
	void Start()
	{
		float currentPosition;
		distance = new float[buttonsArray.Count];

		//Fill valuse for all buttons
		for (int i = 0; i < buttonsArray.Count; i++)
		{
			// Overwritten per button, so the start offset below uses the last button's width:
			// width 200 and spacing 20 place buttons at 0, 220, 440, and startButtonIndex 2 puts
			// the panel at -440.
			distanceBetweenButtons = (int)buttonsArray[i].GetComponent<RectTransform>().sizeDelta.x;
			currentPosition = (distanceBetweenButtons + spacingBetweenButtons) * i;
			buttonsArray[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(currentPosition,0);
		}

		scrollPanel.anchoredPosition = new Vector2((startButtonIndex * -(distanceBetweenButtons + spacingBetweenButtons)), 0);
	}

	void Update()
	{
		float minDistance = float.MaxValue;
		
		//iterate all Buttons and set size and rotation of each of them
		for (int i = 0; i < buttonsArray.Count; i++)
		{
			
			//set distance
			distance[i] = center.transform.position.x-buttonsArray[i].transform.position.x;
			if (Mathf.Abs(distance[i]) < minDistance)
			{
				minDistance = Mathf.Abs(distance[i]);
			}

			//apply scale and rotation for each button
			buttonsArray[i].GetComponent<RectTransform>().localEulerAngles = new Vector3(0,-1*Mathf.Sign(distance[i])*Mathf.Sign(maxAngle)*(Mathf.Min(Mathf.Abs(maxAngle), Mathf.Abs(distance[i])*0.15f*angleChangeSpeed)), 0);

			// Rotation grows with distance up to maxAngle: distance 40 at speed 10 gives 60
			// degrees. Scale is 1 - 40 × 0.001 × 10 = 0.6, never below minScale.
			float scale = Mathf.Max(minScale, 1 - (Mathf.Abs(distance[i]) * 0.001f *scaleChangeSpeed));
			buttonsArray[i].GetComponent<RectTransform>().localScale = new Vector3(scale, scale, scale);
		}


		//set front button
		if (targetNearestButton)
		{
			for (int i = 0; i < buttonsArray.Count; i++)
			{
				// Ties go to the later index; SetAsLastSibling draws the chosen button above the
				// others.
				if (minDistance == Mathf.Abs(distance[i]))
				{
					buttonsArray[i].transform.SetAsLastSibling();
					minDistanceButtonIndex = i;
				}
			}
		}

		if (!dragging)
		{
			// The target is minus the button's anchored x, the same panel offset Start uses to
			// show startButtonIndex.
			LerpToButton(-(int)buttonsArray[minDistanceButtonIndex].GetComponent<RectTransform>().anchoredPosition.x);
		}
	}

	/// <summary>
	/// Lerp the specified position.
	/// </summary>
	/// <param name="position">Position.</param>
	void LerpToButton(int position)
	{
		float newX = Mathf.Lerp(scrollPanel.anchoredPosition.x, position, Time.deltaTime * lerpSpeed);
		// With lerpSpeed 100 and a 0.016 s frame, t is 1.6 and Lerp clamps it, so the panel jumps
		// at once; within 5 units it snaps to end the tail.
		if (Mathf.Abs(position - newX) < 5)
		{
			newX = position;
		}
		Vector2 newPosition = new Vector2(newX, scrollPanel.anchoredPosition.y);

		scrollPanel.anchoredPosition = newPosition;
	}

	/// <summary>
	/// Starts the drag.
	/// </summary>
	public void StartDrag()
	{
		// After a drag, easing stays at 5, since nothing here restores the higher speed.
		lerpSpeed = 5.0f;
		dragging = true;
		targetNearestButton = true;
	}

	/// <summary>
	/// Ends the drug.
	/// </summary>
	public void EndDrug()
	{
		dragging = false;
	}
		
	public void GoToButton(int buttonIndex)
	{
		targetNearestButton = false;
		// With targetNearestButton false, Update keeps easing to this index until the next
		// StartDrag; buttons 0 to buttonIndex are raised in order so the chosen one ends on top.
		minDistanceButtonIndex = buttonIndex;

		//set front button
		for (int i = 0; i < buttonIndex+1; i++)
		{
			buttonsArray[i].transform.SetAsLastSibling();
		}
	}
}
