/*
 * Runs the in-level button panel: replay, next-level and menu navigation, the sliding button menu,
 * the hint button and the photo-hint (scope) button. Start picks a hint mode once by checking
 * which game-logic component sits on the GameController object. Hits then builds a hint for that
 * mode, shows it with a lasso prefab, scrolls or rotates toward it, and sets useHints. useHints
 * also serves as a cooldown lock: HintBlockTimer counts it down and StopsHintBlockTimer releases
 * it. The menu toggles share the pressMission and moveScrollBar flags, and the highlight toggles
 * share lightItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;
using timetrap.domain;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class GameButtonsPanel : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it is only set once this component has awoken; a second panel in the
	/// scene would overwrite it.
	/// </summary>
	public static GameButtonsPanel Instance;

	/// <summary>
	/// Chosen once in Start from the GameController's components; other covers scenes without a
	/// controller, scenes with a negative ItemScore and unrecognised logic types.
	/// </summary>
	public enum HintsType
	{
		find,
		puzzle,
		difference,
		findpair,
		other
	}

	// Prefab for the hint light border
	[SerializeField]
	GameObject prefabOval;

	/// <summary>
	/// Target chosen by the latest Hits call; PuzzleRotateHits keeps reading it across frames, so
	/// it must stay set while that coroutine runs.
	/// </summary>
	GameObject hintObj;

	// Instance of the hint border
	GameObject tmpOval;

	// Buttons block
	[SerializeField]
	public GameObject scrollMenu;
	[SerializeField]
	public GameObject photoHintBG;

	// Hint button
	[SerializeField]
	private GameObject _btnHint;

	public GameObject DialogGO;
	public GameObject ShopGO;
	public GameObject WallGO;
	public GameObject MessageGO;
	public GameObject GetMoreStarsGO;
	public GameObject activityIndicator;

	public Text timer;

	public GameObject rewardImage;

	private Sprite _spriteEnableHint;

	// variable for text, which displays on Scope object
	Text lightText;

	// canvas coordinate of start and end buttons scroll position
	public Vector3 startPos;
	public Vector3 needPos;
	// sprite for the exit section
	public Sprite sprite;

	// var for the exit section
	Image img;

	//Variables for rotating the reset button
	float startRotate = 0.0f;
	int endRotate = 360;

	// variables for hint and scope showing
	public int countHint = 0;
	public int countScope = 0;
	/// <summary>
	/// pressMission flips as soon as a menu move starts, so it records the intended state, not the
	/// current position.
	/// </summary>
	public bool pressMission = false;
	/// <summary>
	/// True while a MoveScrollBar coroutine is running; MenuOpenOrClose ignores toggles until it
	/// clears.
	/// </summary>
	public bool moveScrollBar = false;
	/// <summary>
	/// True while the words in the text panel are highlighted for picking a photo hint.
	/// </summary>
	bool lightItem = false;

	/// <summary>
	/// Value 0 is find, so until Start runs the panel behaves as the find mode.
	/// </summary>
	public HintsType hintsType = 0;

	/// <summary>
	/// Both start at 0, so the first Update with a non-zero screen size always calls
	/// HintAdjustment.
	/// </summary>
	float _ScreenWidth;
	float _ScreenHeight;

	void Awake()
	{
		Instance = this;

	}


	void Start()
	{
		var gameController = GameObject.Find("GameController");

		// The puzzle check comes first, so a puzzle level gets puzzle hints even when its
		// ItemScore is negative.
		if (gameController != null && gameController.GetComponent<GameLogicPuzzle>() != null)
		{
			hintsType = HintsType.puzzle;
		}
		else
		{
			// A negative ItemScore forces other even when a find, pair or difference component
			// exists; for example a GameLogicFind level with ItemScore -1 uses the key and arrow
			// hints.
			if (gameController == null || AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemScore < 0)
			{
				hintsType = HintsType.other;
			}
			else
			{
				if (gameController.GetComponent<GameLogicFind>() != null)
				{
					hintsType = HintsType.find;
				}
				else if (gameController.GetComponent<GameLogicFindPair>() != null)
				{
					hintsType = HintsType.findpair;
				}
				else if (gameController.GetComponent<GameLogicDifference>() != null)
				{
					hintsType = HintsType.difference;
				}
				else
				{
					hintsType = HintsType.other;
				}
			}
		}
	}

	void Update()
	{
		// Repositioning runs only on a resolution change, not every frame.
		if (_ScreenWidth != Screen.width || _ScreenHeight != Screen.height)
		{
			HintAdjustment();
		}
	}

	void HintAdjustment()
	{
		// Records the new size first, so the lasso is moved once per change.
		_ScreenWidth = Screen.width;
		_ScreenHeight = Screen.height;
		// Only PickItem lassos need this, because they are parented to the item's parent and
		// placed at the item's world position; other lassos are children of their target and
		// follow it on their own.
		if (hintedObject != null && tmpOval != null)
		{
			tmpOval.GetComponent<RectTransform>().position = new Vector3(
				hintedObject.GetComponent<RectTransform>().position.x,
				hintedObject.GetComponent<RectTransform>().position.y, 1.0f);
		}
	}

	void OnApplicationQuit()
	{
		NortevikUtils.NortevikDebugOut("***** GameButtonPanel:OnApplicationQuit");
		StopAllCoroutines();
	}

	public void Replay()
	{
		AppController.Instance.AudioManager.PlayMenuButton();
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Replay");
		FirebaseAnalytics.LogEvent("ReplayLevel");
		// Reloads the current build index through the app controller.
		AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex, true);
	}

	public void Next()
	{
		AppController.Instance.AudioManager.PlayMenuButton();
        // The star threshold is looked up by the name of the current build index and compared with
        // the stored starsCount; for example, a threshold of 12 with 10 stars opens the Get More
        // Stars panel.
        int minStarsForNextLevel = AppController.GetMinStarsForLevel(AppController.GetLevelNameByIndex(SceneManager.GetActiveScene().buildIndex));
		if (minStarsForNextLevel == 0 || minStarsForNextLevel <= PlayerPrefs.GetInt("starsCount"))
		// Check if player reached the condition to open the next level
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Next");
			FirebaseAnalytics.LogEvent("LoadNextLevel");
            AppController.Instance.MoveToLevel(SceneManager.GetActiveScene().buildIndex + 1, true);
		}
		else
		// Otherwise activate Get More Stars dialog window
		{
			GetMoreStarsGO.SetActive(true);
			GetMoreStarsGO.GetComponent<GetMoreStarsPanel>().StartGetMoreStarsPanel();
		}
	}

	public void MenuButtonClickAfterLevelEnd()
	{
		AppController.Instance.AudioManager.PlayMenuButton();
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : MenuButtonClickAfterLevelEnd");
		FirebaseAnalytics.LogEvent("LoadMenuAfterEndLevel");
		// Build index 1 is the scene loaded as the menu here.
		AppController.Instance.MoveToLevel(1, true);
	}

	public void Menu()
	{
		AppController.Instance.AudioManager.PlayMenuButton();
		// Highlighting and an open photo hint are cleared before the menu moves, so they don't
		// stay on screen behind it.
		removeWordsHighlightingIfNeeded();
		MenuOpenOrClose();
	}

	// Checking the menu and if menu is expanded - we minimize it, and if menu is minimized
	//- we expand it to needPos x-position;
	//and we go to invoke the coroutine for moving menu ( MoveScrollBar() )
	void MenuOpenOrClose()
	{
		// Both branches require moveScrollBar to be false, so taps during an animation are dropped
		// rather than queued.
		if (pressMission == false && moveScrollBar == false)
		{
			moveScrollBar = true;
			StartCoroutine(MoveScrollBar(needPos));
			pressMission = true;
		}
		else if (pressMission == true && moveScrollBar == false)
		{
			moveScrollBar = true;
			StartCoroutine(MoveScrollBar(startPos));
			pressMission = false;
		}
	}

	public void closeMenuIfNeeded()
	{
		// Exact position equality holds once an opening move ends, because MoveScrollBar snaps the
		// menu onto its target.
		if ((moveScrollBar == false) && (scrollMenu.transform.position == needPos))
		{
			MenuOpenOrClose();
		}
	}

	public void removeWordsHighlightingIfNeeded()
	{
		if (lightItem == true)
			DarkItem();
		if (null != photoHintBG && photoHintBG.activeSelf)
			photoHintBG.SetActive(false);
	}

	public void HandleAndroidBackButtonPress()
	{
		closeMenuIfNeeded();
		removeWordsHighlightingIfNeeded();
	}

	void DoHintObj(GameObject ObjToBeHinted)
	{
		// Scrolls the level view toward the target before the lasso appears.
		ScrollMoveToObj(ObjToBeHinted);

		tmpOval = Instantiate(prefabOval);
		tmpOval.name = "HintLasso";

		// Non-PickItem targets get the lasso as a child centred at local z 1, so it moves with
		// them.
		if (null == ObjToBeHinted.GetComponent<PickItem>())
		{
			tmpOval.transform.SetParent(ObjToBeHinted.transform);
			tmpOval.GetComponent<RectTransform>().localScale = Vector3.one;
			tmpOval.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 1f);
		}
		else
		{
			// PickItem targets get the lasso as a sibling at the item's world position; the item
			// keeps a reference in lassoGO, and hintedObject lets HintAdjustment and DeleteOval
			// find it later.
			hintedObject = ObjToBeHinted;
			ObjToBeHinted.GetComponent<PickItem>().lassoGO = tmpOval;
			tmpOval.transform.SetParent(ObjToBeHinted.transform.parent);
			tmpOval.GetComponent<RectTransform>().localScale = Vector3.one;
			tmpOval.GetComponent<RectTransform>().position = new Vector3(
				ObjToBeHinted.GetComponent<RectTransform>().position.x,
				ObjToBeHinted.GetComponent<RectTransform>().position.y, 1.0f);
		}
		// DeleteOval runs by name after three seconds and removes whatever lasso tmpOval holds at
		// that moment.
		Invoke("DeleteOval", 3f);
	}

	/// <summary>
	/// Marks a slot and the key that belongs in it; these lassos are not tracked in tmpOval and are
	/// removed by their own coroutine.
	/// </summary>
	void DoHintTwoObj(GameObject ObjToBeHinted1, GameObject ObjToBeHinted2)
	{

		GameObject tmpOval1 = Instantiate(prefabOval);
		tmpOval1.name = "HintLasso";
		GameObject tmpOval2 = Instantiate(prefabOval);
		tmpOval2.name = "HintLasso";

		tmpOval1.transform.SetParent(ObjToBeHinted1.transform);
		tmpOval1.GetComponent<RectTransform>().localScale = Vector3.one;
		tmpOval1.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 1f);

		tmpOval2.transform.SetParent(ObjToBeHinted2.transform);
		tmpOval2.GetComponent<RectTransform>().localScale = Vector3.one;
		tmpOval2.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 1f);
		// Stretched anchors from -0.2 to 1.2 with zero offsets make the second lasso 140% of its
		// target's rect, a 20% margin on each side.
		tmpOval2.GetComponent<RectTransform>().anchorMax = new Vector2(1.2f, 1.2f);
		tmpOval2.GetComponent<RectTransform>().anchorMin = new Vector2(-0.2f, -0.2f);
		tmpOval2.GetComponent<RectTransform>().offsetMin = Vector2.zero;
		tmpOval2.GetComponent<RectTransform>().offsetMax = Vector2.zero;
		StartCoroutine(DeleteTwoOvals(tmpOval1, tmpOval2));
	}

	IEnumerator DeleteTwoOvals(GameObject oval1, GameObject oval2)
	{

		yield return new WaitForSeconds(2f);
		Destroy(oval1);
		Destroy(oval2);

	}

	public void Hits()
	{
		closeMenuIfNeeded();
		removeWordsHighlightingIfNeeded();
		// useHints stays true from a successful hint until the cooldown ends, so a press during
		// the cooldown goes to the offer branch further down.
		if (!useHints)
		{
			AppController.Instance.AudioManager.PlayHint();
			hintObj = null;
			if (hintsType == HintsType.find)
			{
				// Collects the still-existing items that are left to find.
				var targetsCopy = new List<GameObject>();
				for (int i = 0; i < GameLogicFind.Instance.activeItems.Count; i++)
				{
					var itemToBeHinted = GameLogicFind.Instance.activeItems[i].gameObject;
					if (itemToBeHinted != null)
						targetsCopy.Add(itemToBeHinted);
				}
				int nextTargetIndex = 0;

				// The first and simple type of hint is to show a random item that still needs to be found
				if (targetsCopy.Count > 0)
				{
					useHints = true;
					// The integer overload excludes the upper bound; with 3 targets the index is
					// 0, 1 or 2.
					nextTargetIndex = UnityEngine.Random.Range(0, targetsCopy.Count);
					hintObj = targetsCopy[nextTargetIndex].gameObject;
				}
				// If there are no items to find, we have to finish the level and go to the next one
				else
				{

					// With nothing left to find, the hint points at the transition hand if one
					// exists, otherwise at the first repository slot.
					if (TransitionNext.Instance != null)    // We've finished the game on this level and we have to do one of the following actions:
					{
						useHints = true;
						hintObj = TransitionNext.Instance.hand;
					}
					else
					{
						GameObject repository = GameObject.Find("RepositoryPanel");
						if ((repository != null) && (repository.GetComponent<RepositoryCatcher>().slots.Count != 0))
						{
							useHints = true;
							hintObj = repository.GetComponent<RepositoryCatcher>().slots[0];
						}
					}
				}

				// useHints can be true here while hintObj is null, for example when the hand is
				// unset; the cooldown then still starts without a lasso.
				if (useHints)
				{
					if (null != hintObj)
					{
						DoHintObj(hintObj);
					}
				}

			}
			else if (hintsType == HintsType.puzzle)
			{
				// Set before the search and cleared again below when no piece needs turning.
				useHints = true;
				var targetsCopy = new List<GameObject>();

				for (int i = 0; i < GameLogicPuzzle.Instance.allActiveItems.Count; i++)
				{
					var itemToBeHinted = GameLogicPuzzle.Instance.allActiveItems[i].gameObject;
					if (itemToBeHinted != null)
					{
						// A piece whose z rotation isn't 0 is still wrong and can be hinted.
						if (GameLogicPuzzle.Instance.allActiveItems[i].gameObject.transform.eulerAngles.z != 0)
						{
							targetsCopy.Add(itemToBeHinted);
						}
					}
				}

				// With all pieces upright, the hint falls back to the first repository slot, as in
				// the find mode.
				if (targetsCopy.Count == 0)
				{
					useHints = false;
					GameObject repository = GameObject.Find("RepositoryPanel");
					if ((repository != null) && (repository.GetComponent<RepositoryCatcher>().slots.Count != 0))
					{
						useHints = true;
						hintObj = repository.GetComponent<RepositoryCatcher>().slots[0];
					}
					if (useHints)
					{
						if (null != hintObj)
						{
							DoHintObj(hintObj);
						}
					}

				}
				else
				{
					int nextTargetIndex = 0;
					nextTargetIndex = UnityEngine.Random.Range(0, targetsCopy.Count);
					hintObj = targetsCopy[nextTargetIndex].gameObject;

					// The chosen piece is turned upright over several frames instead of being
					// marked with a lasso.
					StartCoroutine(PuzzleRotateHits());
				}
			}
			else if (hintsType == HintsType.difference)
			{
				// Only hints while differences remain; GameLogicDifference does the hint work
				// itself.
				if (GameLogicDifference.Instance.countDiff != 0)
				{
					useHints = true;
					GameLogicDifference.Instance.DifferenceHint();
				}
			}
			else // Other games
			{
				NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : Hint for Transiton scene");

				string scene_name = SceneManager.GetActiveScene().name;
				// In these scenes the hint points at the transition arrow button instead of
				// matching keys.
				if (scene_name.Equals("View1") || scene_name.Equals("office01an") || scene_name.Equals("corridor22")
				    || scene_name.Equals("Saferoom011") || scene_name.Equals("Saferoom012") || scene_name.Equals("corridor23")
				    || scene_name.Equals("corridor24") || scene_name.Equals("Saferoom02") || scene_name.Equals("corridor3")
				    || scene_name.Equals("FRINGE1") || scene_name.Equals("FRINGE2") || scene_name.Equals("Roadview1")
				    || scene_name.Equals("Roadview2") || scene_name.Equals("Roadend1") || scene_name.Equals("Roadend2")
				    || scene_name.Equals("Roadend3")
				    || scene_name.Equals("Last_point_plane") || scene_name.Equals("Last_point_funnel") || scene_name.Equals("End"))
				// use Arrow instead of keys
				{
					useHints = true;
					hintObj = GameObject.Find("GameController").GetComponent<TransitionNext>().button;
				}
				else
				{
					// Pairs the first empty key slot with a repository item whose repoID equals
					// the slot's waitID.
					GameObject wrongKey = null;
					GameObject rightKey = null;

					GameObject repository = GameObject.Find("RepositoryPanel");
					if ((repository != null) && (repository.GetComponent<RepositoryCatcher>().slots.Count != 0))
					{
						foreach (GameObject slot in repository.GetComponent<RepositoryCatcher>().slots)
						{
							if (slot.GetComponent<PlaceKeysController>() != null)
							{
								if (slot.GetComponent<PlaceKeysController>().keyAtThePlace == null)
								{
									foreach (GameObject key in repository.GetComponent<RepositoryCatcher>().repoItems)
									{
										// A TransNeedEl match stops the inner scan at once, while
										// a TransformKeys match lets it go on, so the last
										// matching TransformKeys item wins.
										if ((key.GetComponent<TransNeedEl>() != null) && (key.GetComponent<TransNeedEl>().repoID == slot.GetComponent<PlaceKeysController>().waitID))
										{
											useHints = true;
											wrongKey = slot;
											rightKey = key;
											break;
										}
										else if ((key.GetComponent<TransformKeys>() != null) && (key.GetComponent<TransformKeys>().repoID == slot.GetComponent<PlaceKeysController>().waitID))
										{
											useHints = true;
											wrongKey = slot;
											rightKey = key;
										}
									}
									// The outer loop stops at the first empty PlaceKeysController
									// slot, whether or not a key was found for it.
									break;

								}
							}
							else if (slot.GetComponent<KeyElController>() != null && repository.GetComponent<RepositoryCatcher>().repoItems.Count != 0)
							{
								useHints = true;
								wrongKey = slot;
								rightKey = repository.GetComponent<RepositoryCatcher>().repoItems[0];
							}
						}
					}

					if ((useHints) && (null != wrongKey) && (null != rightKey))
					{
						DoHintTwoObj(wrongKey, rightKey);
					}
					else
					{
						// Without a pair to show, any placed key whose repoID differs from its
						// slot's waitID is sent back to its start, and that counts as the hint.
						if ((repository != null) && (repository.GetComponent<RepositoryCatcher>().slots.Count != 0))
						{
							foreach (GameObject slot in repository.GetComponent<RepositoryCatcher>().slots)
							{
								if (slot.GetComponent<PlaceKeysController>() != null && slot.GetComponent<PlaceKeysController>().keyAtThePlace != null
								    && slot.GetComponent<PlaceKeysController>().keyAtThePlace.GetComponent<TransformKeys>().repoID != slot.GetComponent<PlaceKeysController>().waitID)
								{
									slot.GetComponent<PlaceKeysController>().keyAtThePlace.GetComponent<TransformKeys>().BackToStart();
									useHints = true;
								}
							}
						}
					}
				}

				// hintObj was reset to null at the start of Hits, so in this mode only the arrow
				// scenes reach DoHintObj here.
				if (useHints)
				{
					if (null != hintObj)
					{
						DoHintObj(hintObj);
					}
				}
			}
			if (useHints)
			{
				// The hint button turns fully transparent for the whole cooldown.
				_btnHint.GetComponent<Image>().color = new Color32(255, 255, 255, 0);

				countHint++;

				// Cooldown in seconds, first match wins: fast-hint feature 4, debug build 5, day
				// not ended for the hint bonus 15, otherwise the remote TAG value, and 30 when
				// that value doesn't parse as an integer.
				timeout = 10;
				if (AppController.Instance.nortevikPlayer.FeatureFastHint)
				{
					timeout = 4;
				}
				else if (AppController.isDebugBuild)
				{
					timeout = 5;
				}
				else if (!AppController.Instance.IsDayEndedForHintBonus)
				{
					timeout = 15;
				}
				else if (!int.TryParse(AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_HintTimeout), out timeout))
				{
					timeout = 30;
				}

				// While the hint tutorial tab is open, the cooldown is cut to 3 seconds and the
				// tab is closed as a finished tutorial.
				if (GameObject.Find("HintInfoTab") != null)
				{
					timeout = 3;
						GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>().CloseTabHelper("Hint");
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
				}
				StartCoroutine(HintBlockTimer());
			}
		}
		else
		{
			// Presses during the cooldown by players without the fast-hint feature open an offer
			// instead of a hint.
			if (!AppController.Instance.nortevikPlayer.FeatureFastHint)
			{
				if (null != DialogGO)
				{
					// The fast-hint dialog opens on build indexes below 6, or once the bonus
					// dialog has been seen, and only when the day has ended for the hint bonus.
					if (SceneManager.GetActiveScene().buildIndex < 6 ||		// always show at first levels
					    PlayerPrefs.GetInt("isInstantHintBonusShown") == 1)		// <- after first show
					{
						if (AppController.Instance.IsDayEndedForHintBonus)
						{
							closeMenuIfNeeded();
							removeWordsHighlightingIfNeeded();
							DialogGO.GetComponent<DialogResiser>().OpenDialog(DialogResiser.DialogType.FastHint);		// Show Second Way (2)
							DialogGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
							DialogGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
							return;
						}
					}
				}

				// The instant hint bonus dialog is built at most once per install, because the
				// PlayerPrefs flag is set before it is made.
				if (PlayerPrefs.GetInt("isInstantHintBonusShown") != 1)	// <- after first show
				{
					PlayerPrefs.SetInt("isInstantHintBonusShown", 1);

					GameObject InstantHintBonusDialog;
					InstantHintBonusDialog = (GameObject)Instantiate(AppController.Instance.instantHintBonusPanelPrefab);
					InstantHintBonusDialog.name = "InstantHintBonusDialog";
					InstantHintBonusDialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);
					InstantHintBonusDialog.GetComponent<RectTransform>().offsetMin = Vector2.zero;
					InstantHintBonusDialog.GetComponent<RectTransform>().offsetMax = Vector2.zero;
					InstantHintBonusDialog.GetComponent<RectTransform>().localScale = Vector3.one;
					FirebaseAnalytics.LogEvent("OpenInstantHintBonusDialog",
						new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
						new Parameter(FirebaseAnalytics.ParameterLevel, SceneManager.GetActiveScene().buildIndex));
				}
			}
		}
	}

	public void ScrollMoveToObj(GameObject hitObj)
	{
		GameObject Canvas = GameObject.Find("LevelCanvas");
		// Difference levels scroll the left canvas and set moving, which moveScroll clears when it
		// finishes.
		if (hintsType == HintsType.difference)
		{
			Canvas = GameObject.Find("LevelCanvasLeft");
			if (Canvas && GameLogicDifference.Instance)
			{
				GameLogicDifference.Instance.moving = true;
			}
		}
		if (Canvas)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : ScrollMoveToObj - Pick " + hitObj.name + "\n" +
			  "Position: " + hitObj.transform.position.ToString() + "\n" +
			  "localPosition: " + hitObj.transform.localPosition.ToString() + "\n");

			ScrollRect Scrol = Canvas.GetComponentInChildren<ScrollRect>();

			RectTransform rt = hitObj.GetComponent<RectTransform>();
			// The target's anchor centre is used directly as the normalized scroll position;
			// anchors (0.2,0.4) to (0.4,0.6) give (0.3,0.5).
			Vector2 anchorCenter = (rt.anchorMin + rt.anchorMax) / 2;

			StartCoroutine(moveScroll(Scrol, Scrol.normalizedPosition, anchorCenter, 1));
		}
		else
		{
			NortevikUtils.NortevikDebugError("TIMETRAP GameButtonsPanel : ScrollMoveToObj - LevelCanvas == null");
		}
	}

	IEnumerator moveScroll(ScrollRect scroll, Vector2 startPosition, Vector2 endPosition, float time)
	{
		float elapsedTime = 0;
		// Interpolates over time seconds by frame time; the last step stays just short of the end
		// position.
		while (elapsedTime < time)
		{
			Vector2 newScrollPosition = Vector2.Lerp(startPosition, endPosition, (elapsedTime / time));
			scroll.normalizedPosition = newScrollPosition;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		// moving is cleared whenever a GameLogicDifference instance exists, in any hint mode.
		if (GameLogicDifference.Instance)
		{
			GameLogicDifference.Instance.moving = false;
		}

	}

//Function for hint rotating a puzzle element

	IEnumerator PuzzleRotateHits()
	{
		// Steps by angleStep each tick until z is within angleStep of 0 or 360; with a step of 10
		// and z 90, it goes 100, 110 and on to 350, then stops and snaps to 0.
		float angleStep = AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed;
		while ((hintObj.transform.eulerAngles.z > angleStep) && (hintObj.transform.eulerAngles.z < (360f - angleStep)))
		{
			hintObj.transform.eulerAngles = new Vector3(0f, 0f, hintObj.transform.eulerAngles.z + AppController.Instance.GUIParams.Timings.PuzzleRotationAngleSpeed);
			// The wait is a third of the frame time measured when the tick runs.
			yield return new WaitForSeconds(Time.deltaTime * 0.3f);
		}

		hintObj.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		// The piece's name is parsed as a 1-based index, so a piece named 3 marks entry 2 as
		// upright before the puzzle is checked.
		GameLogicPuzzle.Instance.puzzlesRot[Int32.Parse(hintObj.name) - 1] = 1;
		GameLogicPuzzle.Instance.CheckPuzzleRotation();
	}

	void DeleteOval()
	{
		if (tmpOval)
		{
			// Clears the PickItem back-reference before destroying, so the item doesn't keep a
			// destroyed lasso.
			if (hintedObject)
			{
				hintedObject.GetComponent<PickItem>().lassoGO = null;
				hintedObject = null;
			}
			Destroy(tmpOval);
			tmpOval = null;
		}
	}

	public void OnButtonClickScope()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : OnButtonClickScope");
		if (null == AppController.Instance)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : AppController.Instance == null ");
		}
		if (AppController.Instance.nortevikPlayer == null)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : AppController.Instance.nortevikPlayer == null ");
		}

		NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : FeaturePreviewHint " + AppController.Instance.nortevikPlayer.FeaturePreviewHint);
		closeMenuIfNeeded();
		AppController.Instance.AudioManager.PlayMenuButton();
		int scope = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
		GameObject photoHintInfoTab = GameObject.Find("PhotoHintInfoTab");
		// The tutorial tab lets the button work with zero photo hints left.
		if (scope > 0 || photoHintInfoTab != null)
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : FeaturePreviewHint > 0");

			// Instantiate or destroy the highlighted item
			if ((hintsType == HintsType.find))
			{
				// In find mode the button toggles word highlighting; other modes do nothing here.
				if (!lightItem)
				{
					LightItem();
					lightText = this.transform.GetChild(0).GetComponent<Text>();
					// During the photo-hint tutorial, the first tab is swapped for the second,
					// which asks the player to pick an object.
					if (photoHintInfoTab != null)
					{
						HintInfoManager HIManag = GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>();
						photoHintInfoTab.SetActive(false);
						HIManag.SecondPhotoHintInfo.SetActive(true);
						HIManag.SecondPhotoHintInfo.GetComponent<PanelFadeAnimationScript>().openPanel = true;
						HIManag.SecondPhotoHintInfo.GetComponentInChildren<Text>().text = LanguageController.Instance.GetString("Select an object to hint"); //Always create new message, because we need to change it
						HIManag.BlockToRemove.SetActive(false);
						HIManag.BlockToActivate.SetActive(true);
					}
				}
				else
				{
					DarkItem();
				}
			}
		}
		else
		{
			NortevikUtils.NortevikDebugOut("TIMETRAP GameButtonsPanel : FeaturePreviewHint == 0");
			if (null != DialogGO)
			{

				// The preview-hint dialog opens on build indexes below 6, or once the bonus dialog
				// has been seen; otherwise the bonus dialog is built below.
				if (SceneManager.GetActiveScene().buildIndex < 6 ||			// always show at first levels
				    PlayerPrefs.GetInt("isPhotoHintBonusShown") == 1)	// <- after first show
				{
					closeMenuIfNeeded();
					removeWordsHighlightingIfNeeded();
					DialogGO.GetComponent<DialogResiser>().OpenDialog(DialogResiser.DialogType.PreviewHint);	// Show Second Way (1)
					DialogGO.GetComponent<PanelFadeAnimationScript>().resetPanel = true;
					DialogGO.GetComponent<PanelFadeAnimationScript>().openPanel = true;
					return;
				}
			}
			// Do First Way
			PlayerPrefs.SetInt("isPhotoHintBonusShown", 1);

			GameObject PhotoHintBonusDialog;
			PhotoHintBonusDialog = (GameObject)Instantiate(AppController.Instance.photoHintBonusPanelPrefab);
			PhotoHintBonusDialog.name = "PhotoHintBonusDialog";
			PhotoHintBonusDialog.transform.SetParent(GameObject.Find("DialogCanvas").transform);
			PhotoHintBonusDialog.GetComponent<RectTransform>().offsetMin = Vector2.zero;
			PhotoHintBonusDialog.GetComponent<RectTransform>().offsetMax = Vector2.zero;
			PhotoHintBonusDialog.GetComponent<RectTransform>().localScale = Vector3.one;
			FirebaseAnalytics.LogEvent("OpenPhotoHintBonusDialog",
				new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
				new Parameter(FirebaseAnalytics.ParameterLevel, SceneManager.GetActiveScene().buildIndex));
		}

	}

	// For light border of the selected item
	void LightItem()
	{
		// Both methods push the current lightItem value to the text panel, so it and the flag stay
		// in step.
		lightItem = true;
		GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>().HighlighteWords(lightItem);
	}

	public void DarkItem()
	{
		lightItem = false;
		GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>().HighlighteWords(lightItem);
	}

	public void textItemClick(string itemName)
	{
		countScope++;
		DarkItem();
		AppController.Instance.AudioManager.PlayMenuButton();
		photoHintBG.SetActive(true);
		// In the tutorial the photo hint is free and only closes the tab; otherwise one preview
		// hint is spent.
		if (GameObject.Find("SecondPhotoHintInfoTab") != null)
		{
			GameObject.Find("HintInfoPanel").GetComponent<HintInfoManager>().CloseTabHelper("PhotoHint");
		}
		else
		{
			int scope = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
			// The label shows the count minus one, read before TakePreviewHint runs.
			GameLogicFind.Instance.scope.text = GUIHelper.GetScopeString(scope - 1);
			AppController.Instance.nortevikPlayer.TakePreviewHint(1);
		}

		GameObject iconsCanvas = GameObject.Find("IconsCanvas");
		if (null != iconsCanvas)
		{
			// The backdrop takes the icon canvas size so it covers the same area.
			photoHintBG.GetComponent<RectTransform>().sizeDelta = iconsCanvas.GetComponent<RectTransform>().sizeDelta;
		}
		Image photoHintItemImage = photoHintBG.transform.GetChild(1).gameObject.GetComponent<Image>();
		photoHintItemImage.sprite = GameLogicFind.Instance.GetSpriteFromSelectedItemsByItemName(itemName);
		photoHintItemImage.SetNativeSize();
		RectTransform photoHintItemRectTransform = photoHintBG.transform.GetChild(1).gameObject.GetComponent<RectTransform>();
		// Small sprites are enlarged after taking native size: under 60 in either dimension
		// doubles, under 100 grows by half; 50x120 becomes 100x240 and 80x200 becomes 120x300.
		if ((photoHintItemRectTransform.sizeDelta.x < 60) || (photoHintItemRectTransform.sizeDelta.y < 60))
		{
			photoHintItemRectTransform.sizeDelta *= 2;
		}
		else if ((photoHintItemRectTransform.sizeDelta.x < 100) || (photoHintItemRectTransform.sizeDelta.y < 100))
		{
			photoHintItemRectTransform.sizeDelta *= 1.5f;
		}
	}

	// Corutine for the scroll menu moving
	IEnumerator MoveScrollBar(Vector3 toPosition)
	{
		// The distance is measured before each move, so the loop ends one step after the menu
		// comes within 0.1 units, and the position is then snapped onto the target.
		float distance = Vector3.Distance(scrollMenu.transform.position, toPosition);
		while (distance > 0.1f)
		{
			distance = Vector3.Distance(scrollMenu.transform.position, toPosition);
			// Each step moves at most deltaTime times MenuSpeed units toward the target.
			scrollMenu.transform.position = Vector3.MoveTowards(scrollMenu.transform.position, toPosition, Time.deltaTime * AppController.Instance.GUIParams.Timings.MenuSpeed);// finding new position for scroll around needpos.x
			yield return new WaitForSeconds(Time.deltaTime);
		}
		scrollMenu.transform.position = toPosition;
		// Clearing this flag lets the next menu toggle run.
		moveScrollBar = false;
		yield return new WaitForSeconds(Time.deltaTime);
	}

	public void CloseLight()
	{
		// Find mode only hides the photo; puzzle mode also clears lightItem; other modes are left
		// as they are.
		if (hintsType == HintsType.find)
		{
			photoHintBG.SetActive(false);
		}
		else if (hintsType == HintsType.puzzle)
		{
			photoHintBG.SetActive(false);
			lightItem = false;
		}
	}

	/// <summary>
	/// Set by Hits and counted down by HintBlockTimer; its value when the timer starts sets the
	/// cooldown length.
	/// </summary>
	public int timeout = 10;
	/// <summary>
	/// Set only for PickItem targets, whose lasso is not their child.
	/// </summary>
	GameObject hintedObject;

	IEnumerator HintBlockTimer()
	{
		bool firstTime = true;

		// Counts ticks for swapping the timer and the reward image while the day has ended for the
		// hint bonus.
		int seconds = 6;
		timer.gameObject.SetActive(true);
		timer.color = new Color(1f, 1f, 1f, 1);

		if (AppController.Instance.IsDayEndedForHintBonus)
		{
			rewardImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			rewardImage.SetActive(true);
		}

		// Counts down to 0 inclusive, one tick per second, so a timeout of 10 shows 11 values and
		// lasts about 11 seconds.
		while (timeout >= 0)
		{
			if (AppController.Instance.IsDayEndedForHintBonus)
			{
				seconds--;

				// seconds starts at 6 and the first time it reaches 3 is skipped, so the image
				// first fades in on the seventh tick, the timer returns one tick later, and the
				// cycle repeats every five ticks.
				if (seconds == -1)
				{
					seconds = 4;
					StartCoroutine(SwitchBetweenTimerAndImage(-1));
				}
				else if (seconds == 3 && firstTime)
				{					
					firstTime = false;
				}
				else if (seconds == 3)
				{
					StartCoroutine(SwitchBetweenTimerAndImage(1));
				}
			}

			// The custom format fills four digit places with a literal colon, so 10 shows as 00:10
			// and 125 as 01:25; the digits are not minutes and seconds.
			timer.text = timeout.ToString("00:00");
			timeout--;
			yield return new WaitForSeconds(1f);
		}

		// Hides the timer and image before releasing the hint lock.
		rewardImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		timer.color = new Color(1f, 1f, 1f, 0f);
		rewardImage.SetActive(false);
		timer.gameObject.SetActive(false);

		StopsHintBlockTimer();
	}

	/// <summary>
	/// Fades over about ten frames in steps of 0.1; value -1 fades the timer out and the image in,
	/// and value 1 does the reverse.
	/// </summary>
	IEnumerator SwitchBetweenTimerAndImage(float value)
	{
		float alpha = 0;

		while (alpha <= 1f)
		{
			alpha += 0.1f;
			timer.color = new Color(timer.color.r, timer.color.g, timer.color.b, alpha * value - ((value - 1)/ 2));
			rewardImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, -(alpha * value) + (value + 1) / 2);
			yield return null;
		}
	}

	public void StopsHintBlockTimer()
	{
		// Restores the hint button and clears useHints, which ends the cooldown started in Hits.
		_btnHint.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		useHints = false;
	}

	bool useHints = false;
}
