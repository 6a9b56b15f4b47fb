/*
 * Drives a find-the-items round. It decides which scene items the player must find, lists their
 * names in a TextPanelWorker panel, and every frame runs the score-multiplier timer, an optional
 * countdown and a misclick penalty. InitGameLogicFind runs from Start when initOnStart is set, or
 * can be called from outside; it picks a preset list or a random draw from a per-scene PlayerPrefs
 * counter, appends needItems, shuffles, then fills the panel. AddSelectedItemsToTextPanel resumes
 * from the shared index on each call and enables an item only once its word is placed; activeItems
 * holds the enabled ones. Levels with a negative ItemScore skip all of this.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using timetrap.domain;
using UnityEngine.SceneManagement;

public class GameLogicFind : MonoBehaviour
{
    /// <summary>
    /// timeScore is the multiplier time left, drained in Update. maxTimeClick and maxCountPress set
    /// the misclick window, and maxCountBlack sets how many seconds the penalty screen stays up.
    /// </summary>
    public float timeScore = 5, maxTimeClick = 15, maxCountBlack = 3;
    public int maxCountPress = 6;

    public bool initOnStart = false;
    public bool isFindImage = false;
    
    public static GameLogicFind Instance;
    public List<GameObject> nonselectedItems;
    public List<GameObject> allActiveItems;
    /// <summary>
    /// May refer directly to firstElements, secondElements or thirdElements, so adding to it or
    /// removing from it changes that serialized list.
    /// </summary>
    public List<GameObject> selectedItems;
    public List<GameObject> activeItems;
    public int selectedItemsCount = 10;
    /// <summary>
    /// Image names of the chosen items, set in InitGameLogicFind and saved by
    /// SavePlayedItemsToPrefs.
    /// </summary>
    private List<string> playedItemsNames;

    public List<GameObject> needPosition;
    public List<GameObject> panelUIPoint;
    /// <summary>
    /// These items are always appended after the preset or random part of the selection.
    /// </summary>
    public List<GameObject> needItems;
    
    /// <summary>
    /// firstElements massif - massif where we keep first 10 items wiht active: true
    /// </summary>
    [SerializeField]
    public List<GameObject> firstElements;
    /// <summary>
    /// secondElements massif - massif where we keep second 10 items wiht active: true
    /// </summary>
    [SerializeField]
    public List<GameObject> secondElements;
    /// <summary>
    /// thirdElements massif - massif where we keep third 10 items wiht active: true
    /// </summary>
    [SerializeField]
    public List<GameObject> thirdElements;
    public Text score;
    public Text multi;
    public Image timerBar;
    public Text scope;
    public GameObject textPrefab;

    public GameObject TextPanel;
    public GameObject canvas;
    public bool pauseScoreTimer;
    public bool isStartTimer;
    public bool isStartClick = false;
    public bool ignoreClickCounting = false;
    public bool isNullItems = false;
    public bool isEndGame = false;
    private bool isCheckNull = false;
    private bool isCheckKey = false;
    public bool isTimer;
    public float countClick;
    public float scoreper;
    public float timeSpend;
    public int ItemsToFind;
    /// <summary>
    /// Position in selectedItems of the next item to offer to the text panel; it is kept between
    /// calls so filling resumes where free space ran out.
    /// </summary>
    public int index;
    public int pointNum;
    public float timeClick;
    public float countBlack;
    public int countBlackScreen;
    public int countPress;
    public GameObject black;
    int k;
    int j;
    int count;
    int time;
    float sec;
    int min;
    /// <summary>
    /// Cached so that Update refreshes the scope text only when the preview-hint count changes.
    /// </summary>
    private int keepPreviewHintCount;
    string translation;
    /// <summary>
    /// Guards the one-time setup, so a repeated InitGameLogicFind call only rearranges the words.
    /// </summary>
    bool logicInitialized = false;
    /// <summary>
    /// Set in Start when a PanoramaScrollingManager exists; Update then drains the multiplier at a
    /// third of the normal rate.
    /// </summary>
    bool isPanorama = false;

    void Awake()
    {
      Instance = this;
      logicInitialized = false;
    }

    void Start()
    {

      NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : Start()");
        if (null != PanoramaScrollingManager.Instance)
        {
            isPanorama = true;
        }

      if (initOnStart)
      {
        InitGameLogicFind();
      }

      initCacher();
    }

  private void initCacher() {
      // Uses only the first object named "Items". Its parent gets a non-tinting Button that
      // forwards taps to BackCatcher, unless the parent already has a Button.
      GameObject bg = GameObject.Find("Items");
      if (bg != null)
      {
          GameObject go = bg.transform.parent.gameObject;
          if (go != null && go.GetComponent<Button>() == null)
          {
              Button click = go.AddComponent<Button>();
              BackCatcher backCathcer = go.AddComponent <BackCatcher>();
              click.transition = Selectable.Transition.None;
              click.onClick.AddListener(() => { backCathcer.OnBackgroundTap(); });
          }
      }
  }

    public void InitGameLogicFind()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : InitGameLogicFind()");

        var itemParam = AppController.getLevelParameters(SceneManager.GetActiveScene().name);
        // A negative ItemScore marks a level without a find list: clicks are ignored and only the
        // level-specific setup below runs.
        if (itemParam.ItemScore < 0)
        {
            AppController.IgnoreClicking(true);

            if (SceneManager.GetActiveScene().name == "fuse02" ||
                SceneManager.GetActiveScene().name == "office012" ||
                SceneManager.GetActiveScene().name == "Thron")
            {
                if (!logicInitialized)
                {
                    logicInitialized = true;
                    Debug.Log("Try to get string");

                    // For these three scenes, the panel shows the localized string and every
                    // slot's waited-for ID is placed in the repository, once.
                    TextPanel.GetComponent<TextPanelWorker>().DisplayText(true, LocalizationManager.Instance.str);
                    RepositoryCatcher repositoryCatcher = RepositoryCatcher.Instance;
                    foreach (GameObject slot in repositoryCatcher.slots)
                    {
                        repositoryCatcher.AddItemToRepository(slot.GetComponent<PlaceKeysController>().waitID);
                    }
                }
            }
            else
            {
                if (!logicInitialized)
                {
                    // Other levels of this kind enable TransitionNext; logicInitialized stays
                    // false on this path.
                    this.gameObject.GetComponent<TransitionNext>().enabled = true;
                }
            }
        }
        else
        {
            // Both the re-entry path and the first-time path reset countClick to 0.8.
            countClick = 0.8f;
            if (logicInitialized)
            {
                TextPanelWorker textPanelWorker = TextPanel.GetComponent<TextPanelWorker>();
                textPanelWorker.ArrangeWords();
            }
            else
            {
                logicInitialized = true;

                // Consumes a saved timer value by clearing it, so only this load runs the
                // countdown. With 135 seconds, integer division gives min 2 and sec 135 - 120 =
                // 15. The score field then shows the clock, and the multiplier and timer bar are
                // hidden.
                if (PlayerPrefs.GetInt("timer") != 0)
                {
                    time = PlayerPrefs.GetInt("timer");
                    isTimer = true;
                    PlayerPrefs.SetInt("timer", 0);
                    sec = time - Mathf.Floor(time / 60) * 60;
                    min = Mathf.FloorToInt(time / 60);
                    score.gameObject.transform.parent.gameObject.SetActive(true);
                    multi.gameObject.SetActive(false);
                    timerBar.gameObject.SetActive(false);
                }
                
                // Records this level's maximum as all active items plus the required ones.
                AppController.SetMaxPlayedItemsCountForLevel(SceneManager.GetActiveScene().buildIndex, allActiveItems.Count + needItems.Count);
                
                ItemsToFind = AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemsToFind;
                try
                {
                    scope.text = GUIHelper.GetScopeString();
                    keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
                    
                    // The counter stored under "FindGame" plus the build index selects the set:
                    // absent uses firstElements, 1 the second set, 2 the third, and any other
                    // value a random draw of ItemsToFind minus needItems.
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

                    NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : selectedItems - " + selectedItems.Capacity + " elements");
                }
                catch (UnityException ex)
                {
                    // Only UnityException is caught; any other exception leaves the method.
                    NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : UnityException - " + ex.Message);
                }

                // An empty preset set falls back to the random draw.
                if (selectedItems.Count == 0)
                {
                    AddRandomItemsToSelectedItems(ItemsToFind - needItems.Count());
                }

                selectedItems.AddRange(needItems);
                selectedItemsCount = selectedItems.Count;
                // Names are taken before shuffling, and they replace the list built by
                // AddRandomItemsToSelectedItems.
                playedItemsNames = ItemsHelper.GetElementsImageNames(selectedItems);

                // Shuffling makes the order of words in the panel differ between plays.
                ItemsHelper.RandomizeList(selectedItems);

                AddSelectedItemsToTextPanel();
            }
        }
    }

    public void AddSelectedItemsToTextPanel()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : AddSelectedItemsToTextPanel");
        TextPanelWorker textPanelWorker = TextPanel.GetComponent<TextPanelWorker>();

        // Each pass offers selectedItems[index]. A name that appears once is enabled and index
        // advances. A name with several copies goes to ActivateSelectedItems, which removes every
        // copy from selectedItems, so the same index then points at the next unprocessed item.
        // Ignored words are skipped. NoFreeSpace stops the loop without advancing, so the next
        // call retries that item.
        if (index < selectedItems.Count)
        {
            TextPanelWorker.AddWordResult addWordResult;
            do
            {
                string namePrefab = selectedItems[index].gameObject.name;
                string translatedWord = TranslateWord(selectedItems[index].gameObject.name);
                // Passing the count lets the panel show one entry for several identical items.
                int namePrefabCount = GetSelectedItemCount(namePrefab);
                addWordResult = textPanelWorker.TryAddWord(namePrefab, translatedWord, namePrefabCount);

                switch (addWordResult)
                {
                    case (TextPanelWorker.AddWordResult.WasAdded):
                        if (namePrefabCount == 1)
                        {
                            selectedItems[index].gameObject.GetComponent<Button>().interactable = true;
                            selectedItems[index].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                            selectedItems[index].gameObject.GetComponent<CanvasGroup>().ignoreParentGroups = false;
                            activeItems.Add(selectedItems[index].gameObject);

                            index++;
                        }
                        else
                        {
                            ActivateSelectedItems(namePrefab);
                        }
                        break;
                    case (TextPanelWorker.AddWordResult.Ignored):
                        index++;
                        break;
                    default:
                        break;
                }
            }
            while (addWordResult != TextPanelWorker.AddWordResult.NoFreeSpace && index < selectedItems.Count);
        }

        // Arranges the words on every call, even when nothing new was added.
        textPanelWorker.ArrangeWords();
    }

    /// <summary>
    /// Counts the non-null entries of selectedItems whose GameObject name exactly equals itemName.
    /// </summary>
    private int GetSelectedItemCount(string itemName)
    {
        int itemCount = 0;

        for (int i = 0; i < selectedItems.Count; i++)
        {
            GameObject item = selectedItems[i];

            if (null != item)
            {
                if (itemName.Equals(item.gameObject.name))
                {
                    itemCount++;
                }
            }
        }

        return itemCount;
    }

    /// <summary>
    /// First hides every item in allActiveItems that is neither still waiting to be offered nor
    /// already active, so leftover copies cannot be clicked. Then it enables every copy named
    /// itemName and moves it from selectedItems to activeItems.
    /// </summary>
    private void ActivateSelectedItems(string itemName)
    {
        //деактивируем все активные предметы, кроме предметов из selectedItems
        for (int i = 0; i < allActiveItems.Count; i++)
        {
            if (!selectedItems.Contains(allActiveItems[i]) && !activeItems.Contains(allActiveItems[i]))
            {
                allActiveItems[i].SetActive(false);
            }
        }

        NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : ActivateSelectedItems - " + itemName);
        //начинаем обход с конца, чтобы удалять найденные предметы
        for (int i = selectedItems.Count - 1; i >= 0; i--)
        {
            GameObject item = selectedItems[i];

            if (null != item)
            {
                if (itemName.Equals(item.gameObject.name))
                {
                    selectedItems[i].gameObject.GetComponent<Button>().interactable = true;
                    selectedItems[i].gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    selectedItems[i].gameObject.GetComponent<CanvasGroup>().ignoreParentGroups = false;
                    activeItems.Add(selectedItems[i].gameObject);
                    // Walking from the end means RemoveAt only shifts elements that have already
                    // been visited.
                    selectedItems.RemoveAt(i);
                }
            }
        }
    }

    public string TranslateWord(string name)
    {
        // Underscores are stripped from the lookup key, so "old_clock" looks up "oldclock"; if the
        // lookup returns null or empty, the raw name is shown with its underscores.
        translation = LanguageController.Instance.GetString(name.Replace("_", System.String.Empty));

        if (translation == null || translation == System.String.Empty)
        {
            translation = name;
        }

        return translation;
    }

    void Update()
    {
        if (keepPreviewHintCount != AppController.Instance.nortevikPlayer.FeaturePreviewHint)
        {
            keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
            scope.text = GUIHelper.GetScopeString();
        }

        // Shows the localized task text once when there are no items to list; an empty text is
        // logged as an error but still displayed.
        if (isNullItems && !isCheckNull)
        {
            string taskPanelText = LocalizationManager.Instance.str;
            if (taskPanelText.Equals(string.Empty))
            {
                NortevikUtils.NortevikDebugError("TIMETRAP GameLogicFind : taskPanelText is empty");
            }
            TextPanel.GetComponent<TextPanelWorker>().DisplayText(true, taskPanelText);
            isCheckNull = true;
        }
      
        // timeSpend grows every frame until isEndGame is set.
        if (!isEndGame)
        {
            timeSpend += Time.deltaTime;
        }
        
        // The bar shows timeScore as a fraction of scoreper. When timeScore reaches zero, the
        // multiplier falls back to 1 and this timer stays off until isStartTimer is set again.
        if (isStartTimer && !pauseScoreTimer)
        {
            if (!isTimer)
            {
                timerBar.fillAmount = timeScore / scoreper;
            }

            if (isPanorama)
            {
                timeScore -= Time.deltaTime / 3;
            }
            else
            {
                timeScore -= Time.deltaTime;
            }

            if (timeScore <= 0)
            {
                if (!isTimer)
                {
                    timerBar.fillAmount = 0;
                    multi.text = System.String.Empty;
                }
                countClick = 0.8f;
                isStartTimer = false;
                AppController.Instance.ScoreMultiplierValue = 1;
            }
        }
        // The countdown lowers sec and borrows 60 from min when sec runs out. Once both are used
        // up, the text turns red and stops updating. If the panel's word count reaches zero first,
        // the level's "FindInTime" flag is stored and the countdown ends.
        if (isTimer)
        {
            sec -= Time.deltaTime;
            if (sec <= 0 && min == 0)
            {
                score.color = Color.red;
            }
            else
            {
                if (sec <= 0)
                {
                    sec = 60;
                    min -= 1;
                }
                score.text = min.ToString("00") + ":" + sec.ToString("00");
                if (TextPanel.GetComponent<TextPanelWorker>().WordsCount == 0)
                {
                    PlayerPrefs.SetInt("FindInTime" + SceneManager.GetActiveScene().buildIndex, 1);
                    isTimer = false;
                }
            }
        }

        // While the penalty screen is up, clicks are not counted; after maxCountBlack seconds it
        // hides and the click window resets.
        if (black.activeSelf)
        {
            countBlack += Time.deltaTime;

            if (countBlack > maxCountBlack)
            {
                NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : Update - black ends");
                black.SetActive(false);
                countPress = 0;
                timeClick = 0;
            }
        }
        else
        {
            // A release counts as a misclick only inside the play area and not over an active
            // item. With a mouse, the distance from the press point is measured, and anything over
            // 10 pixels is treated as a drag and not counted.
            if (Input.GetButtonUp("Fire1") && !ignoreClickCounting && GUIHelper.IsPlayArea(Input.mousePosition) && !GUIHelper.IsActiveItem(Input.mousePosition))
            {
                if (Input.mousePresent)
                {
                    AppController.Instance.summaryTouchMoving = Vector3.Distance(Input.mousePosition, AppController.Instance.mouseDownPosition);
                }

                if (AppController.Instance.summaryTouchMoving > 10)
                {
                    NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : summaryTouchMoving = " + AppController.Instance.summaryTouchMoving);
                }
                else
                {
                    countPress++;
                    NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : Update - countPress = " + countPress);
                }
            }
        
            // The window clock starts at the first counted press. With the defaults, fewer than 6
            // presses within 15 seconds clears the count, while 6 presses in time trigger the
            // penalty.
            if (countPress > 0)
            {
                timeClick += Time.deltaTime;
            }

            if (timeClick > maxTimeClick && countPress < maxCountPress)
            {
                NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : Update - timer ends && not enought clicks");
                countPress = 0;
                timeClick = 0;
            }

            if (countPress >= maxCountPress)
            {
                // if Score dialog is opened - skip
                EndScreenResizer dialog = FindObjectOfType<EndScreenResizer>();
                // When the end-screen dialog is visible, the presses are discarded without a
                // penalty.
                if (null != dialog && dialog.gameObject.activeSelf)
                {
                    NortevikUtils.NortevikDebugOut("Skip bonus - score dialog is opened");
                    countPress = 0;
                }
                else
                {
                    NortevikUtils.NortevikDebugOut("TIMETRAP GameLogicFind : Update - PlayPenalty");
                    // The penalty shows the black screen, takes 2000 points from the score, and
                    // resets the multiplier along with its text and bar.
                    black.SetActive(true);
                    countBlack = 0;
                    countBlackScreen++;
                    AppController.Instance.AudioManager.PlayPenalty();
                    AppController.Instance.ScoreValue -= 2000;
                    score.text = AppController.Instance.ScoreValue.ToString();
                    countClick = 0.8f;
                    multi.text = string.Empty;
                    timerBar.fillAmount = 0;
                    AppController.Instance.ScoreMultiplierValue = 1;
                }
            }
        }
    }

  /// <summary>
  /// Пополнить список предметов до нужного количества.
  /// </summary>
  private void AddRandomItemsToSelectedItems(int maxItems)
    {

        // Clears selectedItems in place, which also empties whatever list it refers to.
        selectedItems.Clear();

        // The names already played for this level split allActiveItems into two lists; only the
        // unique list is shuffled.
        playedItemsNames = AppController.GetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex);

        List<GameObject> activeItemsUnique = new List<GameObject>();
        List<GameObject> activeItemsSimilar = new List<GameObject>();
        ItemsHelper.SplitItemsObjsByImageNames(playedItemsNames, allActiveItems, activeItemsUnique, activeItemsSimilar);
        ItemsHelper.RandomizeList(activeItemsUnique);

        // If the second list alone covers maxItems, its first maxItems entries are taken in their
        // stored order.
        if (activeItemsSimilar.Count >= maxItems)
        {
            selectedItems.AddRange(activeItemsSimilar.GetRange(0, maxItems));
            ItemsHelper.AddUniqueObjectImageNamesToList(playedItemsNames, selectedItems);
            return;
        }

        //add items with similar image - case of small amount of items in scene with same image
        List<GameObject> allAvailableItems = new List<GameObject>();
        allAvailableItems.AddRange(activeItemsSimilar);
        allAvailableItems.AddRange(activeItemsUnique);

        List<List<GameObject>> alreadyHadItemsWithSameImage = new List<List<GameObject>>();
        List<GameObject> alreadyHadUniqueItems = new List<GameObject>();

        // GetRange needs allAvailableItems to hold at least maxItems entries. The first element of
        // this window is looked up by name across all available items: a single match goes to the
        // unique list, while several matches form a group whose members are all removed from the
        // window.
        List<GameObject> forSearchSameObjectsList = allAvailableItems.GetRange(0, maxItems);
        while (forSearchSameObjectsList.Count > 0)
        {
            GameObject firstElem = forSearchSameObjectsList[0];
            string imageName = firstElem.name;
            List<GameObject> foundObjectsList = ItemsHelper.GetElementsWithName(allAvailableItems, imageName);

            if (foundObjectsList.Count == 1)
            {
                alreadyHadUniqueItems.Add(firstElem);
                forSearchSameObjectsList.Remove(firstElem);
            }
            else
            {
                alreadyHadItemsWithSameImage.Add(foundObjectsList);
                //remove all from list
                ItemsHelper.RemoveListFromList(forSearchSameObjectsList, foundObjectsList);
            }
        }

        if (alreadyHadItemsWithSameImage.Count > 0)
        {
            // Whole groups are added while each one fits, and the loop stops at the first group
            // that would overflow. Example: with maxItems 5, a window of A, A, B, C, D and three A
            // items in the scene, group A adds 3, then the unique B and C fill the remaining 2.
            for (int i = 0; i < alreadyHadItemsWithSameImage.Count && (selectedItems.Count + alreadyHadItemsWithSameImage[i].Count <= maxItems); i++)
            {
                selectedItems.AddRange(alreadyHadItemsWithSameImage[i]);
            }
        }

        int difference = maxItems - selectedItems.Count;

        if (difference > 0 && alreadyHadUniqueItems.Count > 0)
        {
            selectedItems.AddRange(alreadyHadUniqueItems.GetRange(0, Mathf.Min(difference, alreadyHadUniqueItems.Count)));
        }

        // Appends the new selection's image names to playedItemsNames.
        ItemsHelper.AddUniqueObjectImageNamesToList(playedItemsNames, selectedItems);
    }

    public void SavePlayedItemsToPrefs()
    {
        AppController.SetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex, playedItemsNames);
    }

    /// <summary>
    /// Searches activeItems, not selectedItems, and returns the Image sprite of the first item with
    /// exactly that name, or null when none matches.
    /// </summary>
    public Sprite GetSpriteFromSelectedItemsByItemName(string itemName) {
        foreach (GameObject item in activeItems)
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
