/*
 * Runs a spot-the-difference round over two mirrored panels, right and left. Awake registers the
 * singleton and gives each tagged item's parent a background-tap button. Start reads the level's
 * difference count, then uses a per-scene PlayerPrefs counter to choose either a preset set of
 * right-side items or a random draw, pairing each right item with a left-side item. Each found
 * difference calls CheckCountDifference, which updates the counter text and, at zero, advances the
 * saved counter and opens the end screen. DifferenceHint relies on selectedElementsRight and
 * selectedElementsLeft being index-aligned pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using timetrap.domain;
using UnityEngine.SceneManagement;

public class GameLogicDifference : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake wins; DifferenceHint reads the lists and the oval
    /// prefab through it.
    /// </summary>
    public static GameLogicDifference Instance;

    /// <summary>
    /// Hidden in the Inspector because Start overwrites it with the level's ItemsToFind, and
    /// CheckCountDifference then counts it down.
    /// </summary>
    [HideInInspector]
    public int countDiff = 10;

    public List<GameObject> levelRight;
    public List<GameObject> levelLeft;
    public List<GameObject> firstElements;
    public List<GameObject> secondElements;
    public List<GameObject> thirdElements;

    /// <summary>
    /// Filled in step with selectedElementsLeft, so entry i of each list is the same difference on
    /// the two panels.
    /// </summary>
    public List<GameObject> selectedElementsRight;
    public List<GameObject> selectedElementsLeft;

    /// <summary>
    /// Image names of the chosen right items, captured at the end of Start and written out by
    /// SavePlayedItemsToPrefs.
    /// </summary>
    private List<string> playedItemsNames;

    public Text countDifferences;

    public GameObject oval;
    public GameObject hint;
    public GameObject cycle;
    public GameObject score;
    public GameObject multi;
    public GameObject timerText;
    public GameObject endScreen;

    /// <summary>
    /// The hint markers currently shown, kept so that a new hint or the delayed DestroyOvals can
    /// remove them.
    /// </summary>
    private GameObject rightOval;
    private GameObject leftOval;

    private GameObject lightItem;

    public bool moving = false;

    void Awake()
    {
        Instance = this;
        initCacher();
    }

    // Use this for initialization
    void Start()
    {
        countDiff = AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemsToFind;
        countDifferences.GetComponent<TextPanelWorker>().DisplayText(true, countDiff + " " + LanguageController.Instance.GetString("differences"));

        // The saved value is 0 on a first play and is later raised to 1 or 2 by
        // CheckCountDifference; any other value falls through to a random draw.
        switch (PlayerPrefs.GetInt(SceneManager.GetActiveScene().name, 0))
        {
            case 0:
                SelectElements(firstElements);
                break;
            case 1:
                SelectElements(secondElements);
                break;
            case 2:
                SelectElements(thirdElements);
                break;
            default:
                RandomElements(levelRight);
                break;
        }

        // Falls back to a random draw when a preset list is empty or none of its items found a
        // left partner.
        if (selectedElementsRight.Count == 0 || selectedElementsLeft.Count == 0)
        {
            RandomElements(levelRight);
        }

        playedItemsNames = ItemsHelper.GetElementsImageNames(selectedElementsRight);
    }


    private void initCacher() {

        // Only parents without a Button get one, so a parent shared by several items is wired
        // once.
        GameObject[] games = GameObject.FindGameObjectsWithTag("Items");
        for (int i = 0; i < games.Length; i++)
        {
            if (games[i] != null)
            {
                GameObject go = games[i].transform.parent.gameObject;
                if (go != null && go.GetComponent<Button>() == null)
                {
                    Button click = go.AddComponent<Button>();
                    BackCatcher backCathcer = go.AddComponent <BackCatcher>();
                    click.transition = Selectable.Transition.None;
                    // Transition None keeps the background from tinting when it is tapped.
                    click.onClick.AddListener(() => { backCathcer.OnBackgroundTap(); });
                }
            }
        }
    }

    /// <summary>
    /// Each right item is matched to the first left item with the same GameObject name; a right
    /// item without such a partner is still selected, but on the right side only.
    /// </summary>
    private void SelectElements(List<GameObject> elements)
    {
        int i=0;
        foreach (GameObject gRight in elements)
        {
            gRight.SetActive(true);

            gRight.GetComponent<Button>().interactable = true;
            selectedElementsRight.Add(gRight);

            foreach (GameObject gLeft in levelLeft)
            {
                if (gRight.name == gLeft.name)
                {
                    gLeft.GetComponent<Button>().interactable = true;
                    selectedElementsLeft.Add(gLeft);
                    break;
                }
            }

            i++;
        }
    }
    /// <summary>
    /// Treats levelRight and levelLeft as parallel lists: the same index is enabled in both and
    /// then removed from both, which keeps them aligned and stops one pair from being picked twice.
    /// The do-while retries null slots. With countDiff 3, this takes three distinct pairs.
    /// </summary>
    private void RandomElements(List<GameObject> levelRight)
    {
        for (int j = 0; j < countDiff; j++)
        {
            int randomIndex;
            do
            {
                randomIndex = UnityEngine.Random.Range(0, levelRight.Count);
            } while (levelRight[randomIndex] == null);

            levelRight[randomIndex].SetActive(true);
            levelLeft[randomIndex].gameObject.GetComponent<Button>().interactable = true;
            levelRight[randomIndex].gameObject.GetComponent<Button>().interactable = true;

            selectedElementsLeft.Add(levelLeft[randomIndex].gameObject);
            selectedElementsRight.Add(levelRight[randomIndex].gameObject);
            levelRight.RemoveAt(randomIndex);
            levelLeft.RemoveAt(randomIndex);
        }
    }

    public void CheckCountDifference()
    {
      countDiff--;
      // Above 5, the number is joined to the localized word; 5 down to 0 each use their own
      // localization key.
      if(countDiff > 5)  {
        countDifferences.text = countDiff.ToString() + " " +LanguageController.Instance.GetString("differences");
      }
      else switch (countDiff)
      {
        case 5:
        countDifferences.text = LanguageController.Instance.GetString("5 differences");
        break;
        case 4:
        countDifferences.text = LanguageController.Instance.GetString("4 differences");
        break;
        case 3:
        countDifferences.text = LanguageController.Instance.GetString("3 differences");
        break;
        case 2:
        countDifferences.text = LanguageController.Instance.GetString("2 differences");
        break;
        case 1:
        countDifferences.text = LanguageController.Instance.GetString("1 differences");
        break;
        case 0:
        countDifferences.text = LanguageController.Instance.GetString("Well done!");
          // Advances the per-scene set counter: 0 becomes 1, and any other value becomes 2.
          int playedElementsSet = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name, 0);
          if (playedElementsSet == 0)
          {
              PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 1);
          }
          else
          {
              PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 2);
          }
          endScreen.SetActive(true);
          EndScreenController.Instance.score = AppController.Instance.ScoreValue;

          // Each achievement counter rises only when its singleton exists and reports no black
          // screens or no hints used.
          if (null != DifferenceTimer.Instance && DifferenceTimer.Instance.countBlack == 0)
          {
              AppController.Instance.AchivLevelsWithoutBlackScreen++;
          }

          if (null != GameButtonsPanel.Instance && GameButtonsPanel.Instance.countHint == 0)
          {
              AppController.Instance.AchivLevelsWithoutHint++;
          }

          if (null != EndScreenController.Instance)
          {
              EndScreenController.Instance.ScoreAndStarsCalculation(AppController.Instance.ScoreValue);
          }

          break;
      }
    }

    /// <summary>
    /// Cancelling the pending DestroyOvals and removing the current pair first leaves at most one
    /// pair of ovals on screen, and restarts their 3-second removal.
    /// </summary>
    public void DifferenceHint()
    {
        CancelInvoke("DestroyOvals");
        DestroyOvals();
        // One index picks the targets for both ovals, so this depends on the two selection lists
        // staying aligned.
        int hintIndex = UnityEngine.Random.Range(0, Instance.selectedElementsRight.Count);
        GameObject hintObj = Instance.selectedElementsRight[hintIndex].gameObject;
        rightOval = Instantiate(Instance.oval);
        rightOval.transform.SetParent(Instance.selectedElementsRight[hintIndex].gameObject.transform.parent);
        rightOval.transform.localPosition = Instance.selectedElementsRight[hintIndex].gameObject.transform.localPosition;
        rightOval.transform.localScale = new Vector3(1, 1, 1);
        leftOval = Instantiate(Instance.oval);
        leftOval.transform.SetParent(Instance.selectedElementsLeft[hintIndex].gameObject.transform.parent);
        leftOval.transform.localPosition = Instance.selectedElementsLeft[hintIndex].gameObject.transform.localPosition;
        leftOval.transform.localScale = new Vector3(1, 1, 1);
        GameButtonsPanel.Instance.ScrollMoveToObj(hintObj);
        Invoke("DestroyOvals", 3);
    }

    private void DestroyOvals()
    {
        Destroy(rightOval);
        Destroy(leftOval);
    }

    public void SavePlayedItemsToPrefs() {
        AppController.SetPlayedItemsForLevel(SceneManager.GetActiveScene().buildIndex,playedItemsNames);
    }
}
