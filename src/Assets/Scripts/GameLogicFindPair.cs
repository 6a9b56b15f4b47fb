/*
 * Runs a find-the-pairs level. It picks which scene items take part, hides the rest, lists their
 * translated names on a text panel and makes the listed items clickable. Update drives a draining
 * score-multiplier bar and a miss-click penalty. InitGameLogicFind must run before the panel has
 * any words, either from Start when initOnStart is set or from outside. It fills selectedItems,
 * which AddSelectedItemsToTextPanel then drains into activeItems. The selection depends on a
 * per-scene PlayerPrefs value: three fixed lists for its first values, then random pairs, and
 * Update latches isEndGame once activeItems is empty.
 */
using System.Collections.Generic;
using System.Linq;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameLogicFindPair : MonoBehaviour
{
	public bool initOnStart;
	public float timeScore = 5;
	public float maxTimeClick = 15f;
	public float maxCountBlack = 3f;
	public int maxCountPress = 6;
	/// <summary>
	/// Set in Awake to the instance that awoke last, for static access.
	/// </summary>
	public static GameLogicFindPair Instance;

	// List of all not selected items
	public List<GameObject> nonselectedItems;
	// List of active items
	public List<GameObject> allActiveItems;
	// List of randmom Selected items
	public List<GameObject> selectedItems;
	/// <summary>
	/// Items already listed on the text panel and made clickable; filled by ActivateSelectedItems.
	/// </summary>
	public List<GameObject> activeItems;
	/// <summary>
	/// Sprite names of this round's chosen items, written out by SavePlayedItemsToPrefs.
	/// </summary>
	private List<string> playedItemsNames;
	public List<GameObject> needPosition;
	public List<GameObject> panelUIPoint;

	/// <summary>
	/// Appended to every selection whatever the PlayerPrefs branch; their count is subtracted from
	/// ItemsToFind when picking random pairs.
	/// </summary>
	public List<GameObject> needItems;
	public GameObject oldItem;
	public GameObject newItem;
	[SerializeField]
	public List<GameObject> firstElements;
	[SerializeField]
	public List<GameObject> secondElements;
	[SerializeField]
	public List<GameObject> thirdElements;
	
	public Text score;
	public Text multi;
	public Image timerBar;
	public Text scope;
	public GameObject textPrefab;
	public GameObject TextPanel;
	public GameObject canvas;
	public GameObject black;
	
	public bool pauseScoreTimer;
	public bool isStartTimer = false;
	public bool isStartClick = false;
	public bool ignoreClickCounting = false;

	/// <summary>
	/// When set, Update once enables TransNeedEl on the needItems tagged "key".
	/// </summary>
	public bool isNullItems;
	public bool isEndGame;
	bool isCheckNull;
	bool isCheckKey;

	public float countClick;
	public float scoreper;

	public int ItemsToFind;
	/// <summary>
	/// Position in selectedItems where AddSelectedItemsToTextPanel resumes; it is kept between
	/// calls.
	/// </summary>
	public int index = 0;
	public int pointNum = 0;

	public float timeClick;
	public float countBlack;
	public int countBlackScreen;
	public int countPress;
	int k;
	int j;
	int count;

	int keepPreviewHintCount;
	
	string str;
	private bool logicInitialized;

	bool isPanorama = false;

	void Awake()
	{
		Instance = this;
		logicInitialized = false;
	}
	// Use this for initialization
	void Start()
	{
		NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Start()");
		if(PanoramaScrollingManager.Instance != null){
			// Panorama levels drain the multiplier bar at a third of the normal speed in Update.
			isPanorama = true;
		}
		if(initOnStart){
			InitGameLogicFind();
		}
		initCacher();
	}

	/// <summary>
	/// Makes the parent of the "Items" object tappable by adding a Button with no visual transition
	/// that forwards clicks to a new BackCatcher. It is skipped when a Button already exists, so
	/// repeated calls add nothing.
	/// </summary>
	void initCacher(){
		GameObject items = GameObject.Find ("Items");
		if (items != null) {
			GameObject background = items.transform.parent.gameObject;
			if (background != null) {
				if (background.GetComponent<Button> () == null) {
					Button button = background.AddComponent<Button> ();
					BackCatcher cacher = background.AddComponent<BackCatcher> ();
					button.transition = Selectable.Transition.None;
					button.onClick.AddListener (delegate {
						cacher.OnBackgroundTap ();
					});
				}
			}
		}
	}

	public void InitGameLogicFind()
	{
		NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : InitGameLogicFind()");
		// A second call only re-lays out the panel words, so the selection and the PlayerPrefs
		// branch run at most once per instance.
		if(logicInitialized){
			TextPanelWorker tpw = TextPanel.GetComponent<TextPanelWorker>();
			tpw.ArrangeWords();
			return;
		}
		logicInitialized = true;
		AppController.SetMaxPlayedItemsCountForLevel (SceneManager.GetActiveScene ().buildIndex, allActiveItems.Count);
		ItemsToFind = timetrap.domain.AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemsToFind;

		try
		{
			scope.text = GUIHelper.GetScopeString(-1);
			keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;

			// The int stored under "FindGame" plus the build index selects the items: a missing
			// key gives firstElements, 1 gives secondElements, 2 gives thirdElements, and any
			// other value gives random pairs.
			if (!PlayerPrefs.HasKey("FindGame" + SceneManager.GetActiveScene().buildIndex))
			{
				selectedItems = firstElements;
			}
			else if (PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) == 1)
			{
				Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");
				selectedItems = secondElements;
			}
			else if (PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) == 2)
			{
				Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");
				selectedItems = thirdElements;
			}
			else
			{
				Debug.Log("Add random items to active list");
				Debug.Log("Scene has been loaded " + PlayerPrefs.GetInt("FindGame" + SceneManager.GetActiveScene().buildIndex) + " times");
				AddRandomItemsToSelectedItems(ItemsToFind - needItems.Count());
			}

			NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : selectedItems - " + selectedItems.Count + " elements");
		}
		catch (UnityException ex)
		{
			// A UnityException is only logged; execution continues with whatever selectedItems
			// holds, and the empty check below falls back to random pairs.
			NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : UnityException - " + ex.Message);
		}

		if (selectedItems.Count == 0)
		{
			AddRandomItemsToSelectedItems(ItemsToFind - needItems.Count());
		}
		// Deactivates every item that is not in the selection and drops it from allActiveItems;
		// needItems are appended only after this.
		RemoveInactiveItems(0);

		selectedItems.AddRange(needItems);
		// Names must be captured here, because filling the panel removes the listed entries from
		// selectedItems.
		playedItemsNames = ItemsHelper.GetElementsImageNames(selectedItems);
		ItemsHelper.RandomizeList(selectedItems);
		AddSelectedItemsToTextPanel(); //we must add items to text panel here
	}

	/// <summary>
	/// Recursive walk over allActiveItems. After a removal, the index goes down and then up again,
	/// so the same slot, which now holds the next item, is checked. For example, [A,B,C] with only
	/// B selected removes A at 0, keeps B at 0, then removes C at 1, ending as [B]. Recursion depth
	/// grows with the list length.
	/// </summary>
	private void RemoveInactiveItems(int index){
		if (index < allActiveItems.Count) {
			if (!selectedItems.Contains (allActiveItems [index])) {
				allActiveItems [index].SetActive (false);
				allActiveItems.Remove (allActiveItems [index]);
				index--;
			}
			index++;
			RemoveInactiveItems (index);
		}
	}

	public void AddSelectedItemsToTextPanel()
	{
		NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : AddSelectedItemsToTextPanel");

		TextPanelWorker tpw = TextPanel.GetComponent<TextPanelWorker>();

		// WasAdded removes every copy of the name from selectedItems, so index already points at
		// the next item. Ignored steps past it. NoFreeSpace stops and leaves the rest for a later
		// call. Example: [A,B,A] from 0 adds A (count 2), leaving [B], then tries B at 0.
		if(index < selectedItems.Count){
			TextPanelWorker.AddWordResult added;
			do{
				string itemName = selectedItems[index].gameObject.name;
				string translatedItemName = TranslateWord(selectedItems[index].gameObject.name);

				// Number of copies of this name still in selectedItems, for example 2 for a pair,
				// passed to the panel along with the word.
				int count = GetSelectedItemCount(itemName);

				added = tpw.TryAddWord(itemName, translatedItemName, count);
				if (added == TextPanelWorker.AddWordResult.WasAdded)
				{
					ActivateSelectedItems(itemName);
				}
				else if (added == TextPanelWorker.AddWordResult.Ignored)
				{
					index++; //if current word is already present add other word from selected items
				}
			}while(added != TextPanelWorker.AddWordResult.NoFreeSpace && index < selectedItems.Count);
		}

		tpw.ArrangeWords();


	}

	private int GetSelectedItemCount(string itemName)
	{
		int i = 0;
		foreach (GameObject item in selectedItems)
		{
			if (null != item && itemName.Equals(item.gameObject.name))
			{
				i++;
			}
		}
		return i;
	}

	private void ActivateSelectedItems(string itemName)
	{
		NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : ActivateSelectedItems - " + itemName);
		// Walks backwards so that RemoveAt does not skip the entry after a removed one; every copy
		// with this name becomes clickable and moves to activeItems.
		for (int i = selectedItems.Count - 1; i >= 0; i--)
		{
			GameObject item = selectedItems[i];
			if (null != item && itemName.Equals(item.gameObject.name))
			{
				selectedItems[i].gameObject.GetComponent<Button>().interactable = true;
				selectedItems[i].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
				selectedItems[i].gameObject.GetComponent<CanvasGroup>().ignoreParentGroups = false;
				activeItems.Add(selectedItems[i].gameObject);
				selectedItems.RemoveAt(i);
			}

		}
	}

	public string TranslateWord(string name)
	{
		// The lookup key has its underscores removed, so "red_apple" looks up "redapple"; a null
		// or empty result falls back to the raw name, and the result is also left in str.
		str = LanguageController.Instance.GetString(name.Replace("_", string.Empty));
		if(str == null || str == string.Empty){
			str = name;
		}

		return str;
	}
	// Update is called once per frame
	void Update()
	{
		// Refreshes the hint text whenever the player's preview-hint count changes.
		if(keepPreviewHintCount != AppController.Instance.nortevikPlayer.FeaturePreviewHint){
			keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
			scope.text = GUIHelper.GetScopeString(-1);
		}
		// Latches once; nothing here clears it again.
		if(!isEndGame && activeItems.Count == 0){
			isEndGame = true;
		}
		if(isNullItems)
		{
			if(!isCheckNull)
			{
				// Stops at the first null entry, so key items after a null are not enabled;
				// isCheckNull makes the pass run only once.
				foreach (GameObject item in needItems)
				{
					if(item == null)
					{
						break;
					}
					if(item.tag == "key")
					{
						item.gameObject.GetComponent<TransNeedEl>().enabled = true;
					}
				}
				isCheckNull = true;
			}
		}
		if (timerBar != null && !pauseScoreTimer)
		{
			if (isStartTimer)
			{
				// The bar shows the remaining share, for example timeScore 2.5 with scoreper 5
				// fills it half. At zero, the multiplier returns to 1 and the timer stays stopped
				// until isStartTimer is set again.
				timerBar.fillAmount = timeScore / scoreper;
				if (isPanorama)
				{
					timeScore -= Time.deltaTime/3;
				}
				else
				{
					timeScore -= Time.deltaTime;
				}
				if (timeScore <= 0)
				{
					timerBar.fillAmount = 0;
					multi.text = string.Empty;
					countClick = 0;
					isStartTimer = false;
					AppController.Instance.ScoreMultiplierValue = 1;
				}
			}
		}
		// While the black screen is up, clicks are not counted. After maxCountBlack seconds it
		// hides and both counters reset, so the penalty fires only once per black period.
		if (black.activeSelf)
		{
			countBlack += Time.deltaTime;
			if (countBlack > maxCountBlack)
			{
				NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - black ends");
				black.SetActive(false);
				countPress = 0;
				timeClick = 0;
			}
		}
		else
		{
			// A release counts as a miss only inside the play area, off any active item, and while
			// click counting is not ignored.
			if (Input.GetButtonUp("Fire1") && !ignoreClickCounting && GUIHelper.IsPlayArea(Input.mousePosition) && !GUIHelper.IsActiveItem(Input.mousePosition))
			{
				// With a mouse, the drag distance is measured here, otherwise the stored value is
				// used; a release that moved more than 10 pixels is treated as a drag and not
				// counted.
				if(Input.mousePresent){
					AppController.Instance.summaryTouchMoving = Vector3.Distance (Input.mousePosition, AppController.Instance.mouseDownPosition);
				}
				if (AppController.Instance.summaryTouchMoving > 10) {
					NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : summaryTouchMoving = "+AppController.Instance.summaryTouchMoving);
				}
				else{
					countPress++;
					NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - countPress = " + countPress);
				}
			}
			// The clock starts at the first miss. If maxTimeClick passes with fewer than
			// maxCountPress misses, both reset. With the defaults, 6 misses within 15 s trigger
			// the penalty, while 5 misses followed by 15 s start over.
			if (countPress > 0)
			{
				timeClick += Time.deltaTime;
			}
			if (timeClick > maxTimeClick && countPress < maxCountPress)
			{
				NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - timer ends && not enought clicks");
				countPress = 0;
				timeClick = 0;
			}
			if (countPress >= maxCountPress)
			{
				// If the end-score dialog is open, the counter is cleared without any penalty.
				EndScreenResizer endScreen = FindObjectOfType<EndScreenResizer>();
				if (endScreen != null && endScreen.gameObject.activeSelf)
				{
					NortevikUtils.NortevikDebugOut("Skip bonus - score dialog is opened");
					countPress = 0;
				}
				else
				{
					NortevikUtils.NortevikDebugOut("NORTEVIK GameLogicFindPair : Update - PlayPenalty");
					black.SetActive(true);
					countBlack = 0;
					countBlackScreen += 1;
					AppController.Instance.AudioManager.PlayPenalty();
					// The penalty takes 2000 points and, when a bar exists, drops the multiplier
					// back to 1.
					AppController.Instance.ScoreValue -= 2000;
					score.text = AppController.Instance.ScoreValue.ToString();
					if (timerBar != null)
					{
						countClick = 0;
						multi.text = string.Empty;
						timerBar.fillAmount = 0;
						AppController.Instance.ScoreMultiplierValue = 1;
					}
				}
			}
		}
	}
	

	/// <summary>
	/// scopedAllItems ends up as the same list object as allActiveItems, so the shuffle reorders
	/// allActiveItems itself. Each item not yet chosen pulls in every item sharing its sprite name,
	/// and cur counts them all. The limit is checked before a group, so it can overshoot: with
	/// maxItems 3, a triple taken at cur 4 ends at 7. Zero or a negative maxItems picks nothing.
	/// </summary>
	private void AddRandomItemsToSelectedItems(int maxItems)
	{
		selectedItems.Clear();
		playedItemsNames = AppController.GetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex);
		Debug.Log("playedItemsNames.count = "  + playedItemsNames.Count);
		List<GameObject> scopedAllItems = new List<GameObject>();
		scopedAllItems = allActiveItems;
		ItemsHelper.RandomizeList(scopedAllItems);

		// add each item with its duplicate
		int cur = 0;
		for (int x = 0; x < scopedAllItems.Count; x++)
		{
			if (cur < maxItems * 2)
			{
				if (!selectedItems.Contains(scopedAllItems[x]))
				{
					string nameItemX = GUIHelper.GetSpriteName(scopedAllItems[x]); //get element item name to compare with duplicates

					foreach (GameObject item in scopedAllItems)
					{
						if (GUIHelper.GetSpriteName(item) == nameItemX)
						{
							selectedItems.Add(item);
							cur++;
						}
					}
				}
			}
		}
		// Hides and drops every item that was not picked.
		RemoveInactiveItems (0);
	}

	public void SavePlayedItemsToPrefs()
	{
		// Stores this round's names under the current build index.
		AppController.SetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex, playedItemsNames);
	}

	/// <summary>
	/// Returns the sprite of the first non-null entry in selectedItems with exactly this name, or
	/// null. Items already moved to the panel are no longer in selectedItems, so they are not
	/// found.
	/// </summary>
	public Sprite GetSpriteFromSelectedItemsByItemName(string itemName)
	{
		foreach (GameObject item in selectedItems)
		{
			if (null != item)
			{
				if (item.name.Equals(itemName))
				{
					return item.GetComponent<Image>().sprite;
				}
			}
		}

		return null;
	}
}
