/*
 * Marks one item button on a level row as unlocked or completed, and opens that level when
 * clicked. The checks run one frame after the object is enabled. They read the level name from the
 * parent StandRowManager and progress from PlayerPrefs and AppController. A completed item swaps
 * to the completed sprites and may play its particle once. Both load methods pass the level
 * number, which is the index plus one, to MoveToLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using timetrap.domain;

public class StandItemController : MonoBehaviour
{

    public Sprite CompletedItemSprite;
    public Sprite CompletedStarsSprite;
    public Sprite CompletedClockSprite;
    public GameObject StarsImage;
    public GameObject TimerText;
    public GameObject ClockImage;
    public GameObject LockImage;
    public GameObject Particle;

    public int time;

    private void OnEnable()
    {
        StartCoroutine(WaitAndStart());
    }

    private IEnumerator WaitAndStart()
    {
        // Waiting one frame makes the checks run after enabling rather than inside OnEnable
        // itself.
        yield return null;

        // Without a LockImage, the button keeps the interactable state set in the scene.
        if (null != LockImage && AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) < AppController.Instance.MaxPlayedLevel)
        {
            GetComponent<Button>().interactable = true;
            LockImage.SetActive(false);
        }

        // The text after the last '-' in the object name picks the goal, with n being the level
        // index plus one. A name ending in -1 needs FindGame{n} of at least 1, and one ending in
        // -2 needs at least 2. Only the first matching branch of the chain applies.
        if (gameObject.name.Split('-')[gameObject.name.Split('-').Length - 1] == "1" && PlayerPrefs.GetInt("FindGame" + (AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) + 1)) >= 1)
        {
            TryShowParticles();
            gameObject.GetComponent<Image>().sprite = CompletedItemSprite;
        }
        else if (gameObject.name.Split('-')[gameObject.name.Split('-').Length - 1] == "2" && PlayerPrefs.GetInt("FindGame" + (AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) + 1)) >= 2)
        {
            TryShowParticles();
            gameObject.GetComponent<Image>().sprite = CompletedItemSprite;
        }
        else if (StarsImage != null && AppController.GetStarsForLevel(AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) + 1) == 3)
        {
            TryShowParticles();
            gameObject.GetComponent<Image>().sprite = CompletedItemSprite;
            StarsImage.GetComponent<Image>().sprite = CompletedStarsSprite;
        }
        else if (ClockImage != null && PlayerPrefs.GetInt("FindInTime" + (AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) + 1)) == 1)
        {
            TryShowParticles();
            gameObject.GetComponent<Image>().sprite = CompletedItemSprite;
            ClockImage.GetComponent<Image>().sprite = CompletedClockSprite;
        }
    }

    private void TryShowParticles()
    {
        // The PlayerPrefs key is the object's name, so the particle plays only on the first
        // completion seen for that name, even across sessions.
        if (Particle != null && !PlayerPrefs.HasKey(gameObject.name))
        {
            Particle.SetActive(true);
            PlayerPrefs.SetInt(gameObject.name, 1);
        }
    }

    public void LoadLevel()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        bool break_ad = SceneManager.GetActiveScene().buildIndex > 1;
        AppController.Instance.MoveToLevel(AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) + 1, break_ad);
    }

    public void LoadLevelWithTimer()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        bool break_ad = SceneManager.GetActiveScene().buildIndex > 1;
        // The item's time is saved under "timer" before the level loads.
        PlayerPrefs.SetInt("timer", time);
        AppController.Instance.MoveToLevel(AppController.GetIndexByLevelName(GetComponentInParent<StandRowManager>().levelName) + 1, break_ad);
    }
}
