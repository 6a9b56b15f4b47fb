/*
 * Decides at Start whether a level row stays visible and scrolls the parent strip to the current
 * scene's row. It also unlocks the row's level image once that level's index is below
 * MaxPlayedLevel. LoadLevel opens the level numbered index plus one.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;

public class StandRowManager : MonoBehaviour
{

    public List<GameObject> buttons;
    public GameObject levelImage;
    public GameObject levelImageLock;
    public GameObject split;

    public string levelName;
    public int levelIndex;

    private void Start()
    {
        if (null == levelImage)
        {
            // A row without a levelImage is hidden when the active scene's ItemScore is negative.
            // The first row also hides LeftButton and RightButton, found by name. The return then
            // skips every later step.
            if (AppController.getLevelParameters(SceneManager.GetActiveScene().name).ItemScore < 0)
            {
                if (levelIndex == 0)
                {
                    GameObject.Find("LeftButton").SetActive(false);
                    GameObject.Find("RightButton").SetActive(false);
                }

                split.SetActive(false);
                this.gameObject.SetActive(false);
                return;
            }
        }
        // For example, with MaxPlayedLevel 5, rows with index 4 or more are hidden. No return
        // follows, so the later steps still run.
        if (null == levelImage && AppController.GetIndexByLevelName(levelName) > AppController.Instance.MaxPlayedLevel - 2)
        {
            split.SetActive(false);
            this.gameObject.SetActive(false);
        }
        if (null == levelImage)
        {
            if (levelName == SceneManager.GetActiveScene().name)
            {
                GameObject go = gameObject.transform.parent.gameObject;
                // Moves the parent 845 units left per row index, so levelIndex 2 puts it at x
                // -1690 and keeps y.
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(-levelIndex * 845, go.GetComponent<RectTransform>().anchoredPosition.y);
            }
        }

        if (levelImage != null && AppController.GetIndexByLevelName(levelName) < AppController.Instance.MaxPlayedLevel)
        {
            levelImage.GetComponent<Button>().interactable = true;
            levelImageLock.SetActive(false);
        }
    }

    public void LoadLevel()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        bool break_ad = SceneManager.GetActiveScene().buildIndex > 1;
        AppController.Instance.MoveToLevel(AppController.GetIndexByLevelName(levelName) + 1, break_ad);
    }
}
