/*
 * Fades this object's CanvasGroup alpha over 0.3 s in response to three one-shot flags, each
 * cleared when read. resetPanel snaps alpha to 0, openPanel aims at 1, and hidePanel at 0; because
 * hide is checked last, it wins over open in the same frame.
 */
using UnityEngine;

public class PanelFadeAnimationScript : MonoBehaviour
{
	public bool openPanel;
	public bool hidePanel;
	public bool resetPanel;

	// callers deactivate or destroy the panel 0.5 s after hidePanel
	private const float fadeTime = 0.3f;

	private CanvasGroup canvasGroup;
	private bool isFading;
	private float targetAlpha;

	void Update()
	{
		if (!resetPanel && !openPanel && !hidePanel && !isFading)
			return;

		if (canvasGroup == null)
			canvasGroup = GetComponent<CanvasGroup>();

		if (resetPanel)
		{
			resetPanel = false;
			isFading = false;
			canvasGroup.alpha = 0f;
		}

		if (openPanel)
		{
			openPanel = false;
			isFading = true;
			targetAlpha = 1f;
		}

		if (hidePanel)
		{
			hidePanel = false;
			isFading = true;
			targetAlpha = 0f;
		}

		if (isFading)
		{
			// At 60 fps a step is about 0.056, so a full fade takes about 18 frames.
			float step = Time.deltaTime / fadeTime;
			if (targetAlpha > canvasGroup.alpha)
				canvasGroup.alpha = Mathf.Min(canvasGroup.alpha + step, targetAlpha);
			else
				canvasGroup.alpha = Mathf.Max(canvasGroup.alpha - step, targetAlpha);

			if (canvasGroup.alpha == targetAlpha)
				isFading = false;
		}
	}
}
