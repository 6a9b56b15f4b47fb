/*
 * Runs a one-time tutorial that first points at the photo hint and then at the regular hint. Start
 * launches it only when the HintInfoPanelShown key is absent, and the key is set as soon as the
 * first step begins, so later runs skip it. Each step blocks clicks, activates blocker panels
 * sized to the current screen and fades in a bubble; its skip button works only after a two-second
 * delay. Update waits for the photo bubbles to go inactive and then starts the hint step, which
 * shows only when the hint count is zero.
 */
using System.Collections;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;

public class HintInfoManager : MonoBehaviour
{
	public GameObject PhotoHintInfo;

	public GameObject SecondPhotoHintInfo;

	public List<GameObject> PhotoHintInfoBlockers;

	public GameObject HintInfo;

	public List<GameObject> HintInfoBlockers;

	public GameObject BlockToRemove;

	public GameObject BlockToActivate;

	/// <summary>
	/// Set once the photo step is shown. Together with isHintInfoEnabled, it makes Update start the
	/// hint step exactly once.
	/// </summary>
	private bool isPhotoHintInfoEnabled;

	private bool isHintInfoEnabled;

	/// <summary>
	/// Becomes true on the first frame where neither PresceneScriptCanvas nor ZoomInfoPanel exists,
	/// and then stays true.
	/// </summary>
	private bool readyToStart;

	private bool readyToSkipPhotoHint;

	private bool readyToSkipHint;

	private void Start()
	{
		if (!PlayerPrefs.HasKey("HintInfoPanelShown"))
		{
			StartCoroutine(ShowPhotoHintInfo());
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (!readyToStart && GameObject.Find("PresceneScriptCanvas") == null && GameObject.Find("ZoomInfoPanel") == null)
		{
			readyToStart = true;
		}
		// Fires once both the photo bubble and the second photo bubble are inactive. ShowHintInfo
		// sets isHintInfoEnabled immediately, so only one coroutine is started.
		if (isPhotoHintInfoEnabled && !isHintInfoEnabled && !PhotoHintInfo.activeInHierarchy && !SecondPhotoHintInfo.activeInHierarchy)
		{
			StartCoroutine(ShowHintInfo());
		}
	}

	public void CloseTabHelper(string tabName, float time = 0f)
	{
		// Stops every coroutine on this component before closing, including a pending hint step or
		// skip-delay wait. An unrecognised tab name only stops them.
		StopAllCoroutines();
		if (tabName == "PhotoHint")
		{
			StartCoroutine(CloseTab(PhotoHintInfoBlockers, PhotoHintInfo, time));
		}
		if (tabName == "Hint")
		{
			StartCoroutine(CloseTab(HintInfoBlockers, HintInfo, time));
		}
	}

	public void SkipPhotoHintButton()
	{
		if (readyToSkipPhotoHint)
		{
			CloseTabHelper("PhotoHint", 0f);
		}
	}

	public void SkipHintButton()
	{
		if (readyToSkipHint)
		{
			CloseTabHelper("Hint", 0f);
		}
	}

	private IEnumerator ShowPhotoHintInfo()
	{
		while (!readyToStart)
		{
			yield return null;
		}
		yield return new WaitForSeconds(2f);
		// Holds off while GameButtonsPanel reports pressMission.
		while (GameButtonsPanel.Instance.pressMission)
		{
			yield return null;
		}
		// The key is set before choosing which step to show, so the tutorial does not repeat even
		// when only the hint step is tried.
		PlayerPrefs.SetInt("HintInfoPanelShown", 1);
		// The photo step appears only when countScope is zero. Otherwise the code goes straight to
		// the hint check, and Update never starts the hint step because isPhotoHintInfoEnabled
		// stays false.
		if (GameButtonsPanel.Instance.countScope == 0)
		{
			AppController.IgnoreClicking(ignore: true);
			SetPanelActive(PhotoHintInfoBlockers, value: true);
			PhotoHintInfo.SetActive(true);
			PhotoHintInfo.GetComponent<PanelFadeAnimationScript>().openPanel = true;
			isPhotoHintInfoEnabled = true;
			yield return new WaitForSeconds(2f);
			readyToSkipPhotoHint = true;
		}
		else
		{
			TryToShowHintInfo();
		}
	}

	private IEnumerator ShowHintInfo()
	{
		isHintInfoEnabled = true;
		yield return new WaitForSeconds(5f);
		while (GameButtonsPanel.Instance.pressMission)
		{
			yield return null;
		}
		TryToShowHintInfo();
	}

	private void TryToShowHintInfo()
	{
		// Nothing is shown when the player already has hints, and readyToSkipHint stays false.
		if (GameButtonsPanel.Instance.countHint == 0)
		{
			AppController.IgnoreClicking(ignore: true);
			SetPanelActive(HintInfoBlockers, value: true);
			HintInfo.SetActive(true);
			HintInfo.GetComponent<PanelFadeAnimationScript>().openPanel = true;
			// Hides the hint cooldown display and stops GameButtonsPanel's timer and coroutines
			// while the bubble is up.
			if (GameObject.Find("timer") != null)
			{
				GameObject.Find("Hint/timer").SetActive(false);
				GameObject.Find("Hint/rewardImage").SetActive(false);
				GameButtonsPanel.Instance.StopsHintBlockTimer();
				GameButtonsPanel.Instance.StopAllCoroutines();
			}
			StartCoroutine(PrepareToSkipHint());
		}
	}

	private IEnumerator PrepareToSkipHint()
	{
		yield return new WaitForSeconds(2f);
		readyToSkipHint = true;
	}

	/// <summary>
	/// Drops the blockers at once, waits waitTime, then starts the fade. One second later it
	/// re-enables clicking and deactivates the bubble. Deactivating the photo bubble is what lets
	/// Update start the hint step.
	/// </summary>
	private IEnumerator CloseTab(List<GameObject> tab, GameObject bubble, float waitTime)
	{
		SetPanelActive(tab, value: false);
		yield return new WaitForSeconds(waitTime);
		bubble.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
		yield return new WaitForSeconds(1f);
		AppController.IgnoreClicking(ignore: false);
		bubble.SetActive(false);
	}

	public void SetPanelActive(List<GameObject> panel, bool value)
	{
		foreach (GameObject item in panel)
		{
			item.SetActive(value);
		}
		// Compares list references: only the PhotoHintInfoBlockers list gets the photo layout, and
		// it also hides BlockToActivate and the second bubble on both show and hide. Any other
		// list gets the hint layout.
		if (panel == PhotoHintInfoBlockers)
		{
			SetPhotoHintPanelSize();
			BlockToActivate.SetActive(value: false);
			SecondPhotoHintInfo.SetActive(value: false);
		}
		else
		{
			SetHintPanelSize();
		}
	}

	/// <summary>
	/// Tiles the screen with four blockers: a left column, the middle above the bottom strip, the
	/// bottom strip, and a right column. L and R are half the resizer's left and right part widths,
	/// and B is (1 - MinZoom) times the screen height. Example: 1920x1080 with L = R = 100 and
	/// MinZoom 0.8 gives B = 216 and a middle width of 1720.
	/// </summary>
	private void SetPhotoHintPanelSize()
	{
		int width = Screen.width;
		int height = Screen.height;
		float leftPartWidth = base.GetComponentInParent<GUIPanelResizer>().LeftPart.GetComponent<RectTransform>().sizeDelta.x / 2f;
		float rightPartWidth = base.GetComponentInParent<GUIPanelResizer>().RightPart.GetComponent<RectTransform>().sizeDelta.x / 2f;
		float bottomPanelHeight = (1f - AppController.Instance.GUIParams.MinZoom) * height;
		PhotoHintInfoBlockers[0].GetComponent<RectTransform>().sizeDelta = new Vector2(leftPartWidth, height);
		PhotoHintInfoBlockers[1].GetComponent<RectTransform>().sizeDelta = new Vector2(width - leftPartWidth - rightPartWidth, height - bottomPanelHeight);
		PhotoHintInfoBlockers[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(leftPartWidth, bottomPanelHeight);
		PhotoHintInfoBlockers[2].GetComponent<RectTransform>().sizeDelta = new Vector2(width - leftPartWidth - rightPartWidth, bottomPanelHeight);
		PhotoHintInfoBlockers[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(leftPartWidth, 0f);
		PhotoHintInfoBlockers[3].GetComponent<RectTransform>().sizeDelta = new Vector2(rightPartWidth, height);
		PhotoHintInfoBlockers[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(width - rightPartWidth, 0f);
		BlockToActivate.GetComponent<RectTransform>().sizeDelta = new Vector2(leftPartWidth, bottomPanelHeight);
		BlockToActivate.GetComponent<RectTransform>().anchoredPosition = new Vector2(leftPartWidth, 0f);
		// Both bubbles are 4R wide, R high and sit at height B. The first follows the scope
		// button's x; the second is centred horizontally.
		PhotoHintInfo.GetComponent<RectTransform>().sizeDelta = new Vector2(rightPartWidth * 4f, rightPartWidth);
		PhotoHintInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(base.GetComponentInParent<GUIPanelResizer>().ScopeButton.GetComponent<RectTransform>().anchoredPosition.x, bottomPanelHeight);
		SecondPhotoHintInfo.GetComponent<RectTransform>().sizeDelta = new Vector2(rightPartWidth * 4f, rightPartWidth);
		SecondPhotoHintInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(Screen.width / 2, bottomPanelHeight);
	}

	/// <summary>
	/// Covers the screen with a right column of width R and a block of width W - R. The bubble's x
	/// is W minus a quarter of the full right part width, which is W - R/2. With W = 1920 and a
	/// 200-wide part, that gives 1870. Its y is the part's height.
	/// </summary>
	private void SetHintPanelSize()
	{
		int width = Screen.width;
		int height = Screen.height;
		float rightPartWidth = base.GetComponentInParent<GUIPanelResizer>().RightPart.GetComponent<RectTransform>().sizeDelta.x / 2f;
		float bottomPanelHeight = (1f - AppController.Instance.GUIParams.MinZoom) * height;
		HintInfoBlockers[0].GetComponent<RectTransform>().sizeDelta = new Vector2(rightPartWidth, height);
		HintInfoBlockers[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(width - rightPartWidth, 0f);
		HintInfoBlockers[1].GetComponent<RectTransform>().sizeDelta = new Vector2(width - rightPartWidth, height);
		HintInfo.GetComponent<RectTransform>().sizeDelta = new Vector2(rightPartWidth * 4f, rightPartWidth);
		HintInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(width - base.GetComponentInParent<GUIPanelResizer>().RightPart.GetComponent<RectTransform>().sizeDelta.x * 0.25f, base.GetComponentInParent<GUIPanelResizer>().RightPart.GetComponent<RectTransform>().sizeDelta.y);
	}
}
