/*
 * Steps through a list of info bubbles, one per press of the child button. StartTeaching shows
 * bubble 0. Each NextBubble fades the previous bubble out over 0.2 seconds, deactivates it and
 * shows the next, keeping the button disabled until the swap is done. The first full run closes
 * after the seventh press and sets endscreenInfoPanelShown; once that key exists, the fifth press
 * closes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoPanelManager : MonoBehaviour
{
	public List<GameObject> infoBubbles;

	private int bubbleIndex;

	public void StartTeaching()
	{
		StartCoroutine(OpenBubble());
	}

	public void NextBubble()
	{
		bubbleIndex++;
		gameObject.GetComponentInChildren<Button>().interactable = false;
		if (bubbleIndex == 5 && PlayerPrefs.HasKey("endscreenInfoPanelShown"))
		{
			StartCoroutine(ClosePanel());
		}
		else if (bubbleIndex == 7)
		{
			StartCoroutine(ClosePanel());
			PlayerPrefs.SetInt("endscreenInfoPanelShown", 1);
		}
		else
		{
			StartCoroutine(OpenBubble());
		}
	}

	private IEnumerator OpenBubble()
	{
		// Index 0 has no previous bubble, and indices past the end of the list are skipped, so a
		// list shorter than the step count does not throw.
		if (bubbleIndex != 0 && bubbleIndex - 1 < infoBubbles.Count)
		{
			infoBubbles[bubbleIndex - 1].GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		}
		yield return new WaitForSeconds(0.2f);
		gameObject.GetComponentInChildren<Button>().interactable = true;
		if (bubbleIndex != 0 && bubbleIndex - 1 < infoBubbles.Count)
		{
			infoBubbles[bubbleIndex - 1].GetComponent<PanelFadeAnimationScript>().resetPanel = true;
			yield return null;
			infoBubbles[bubbleIndex - 1].SetActive(value: false);
		}
		if (bubbleIndex < infoBubbles.Count)
		{
			infoBubbles[bubbleIndex].SetActive(value: true);
			infoBubbles[bubbleIndex].GetComponent<PanelFadeAnimationScript>().openPanel = true;
		}
	}

	/// <summary>
	/// Hides the last shown bubble with the same fade, reset and deactivate order as OpenBubble. It
	/// then resets the index so StartTeaching can run again, and deactivates the panel.
	/// </summary>
	private IEnumerator ClosePanel()
	{
		if (bubbleIndex - 1 < infoBubbles.Count)
		{
			infoBubbles[bubbleIndex - 1].GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		}
		yield return new WaitForSeconds(0.2f);
		if (bubbleIndex - 1 < infoBubbles.Count)
		{
			infoBubbles[bubbleIndex - 1].GetComponent<PanelFadeAnimationScript>().resetPanel = true;
		}
		yield return null;
		if (bubbleIndex - 1 < infoBubbles.Count)
		{
			infoBubbles[bubbleIndex - 1].SetActive(value: false);
		}
		bubbleIndex = 0;
		base.gameObject.SetActive(value: false);
	}
}
