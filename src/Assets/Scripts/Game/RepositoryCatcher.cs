/*
 * Acts as the inventory panel for several puzzle scenes. Collected items fill its slots in order,
 * and a press on the panel picks the nearest collected item inside it and hands the drag to that
 * item's TransformKeys or TransNeedEl. movingObj holds that drag between the press and the
 * release, whether the release comes from the mouse or from a touch ending. In fuse02 and
 * office012 the panel also shows an mm:ss timer after a delay, and CheckKeysAtPosition judges the
 * keys in the slots and runs a success or failure sequence for the scene. endGame stops the timer.
 */
using System.Collections;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RepositoryCatcher : MonoBehaviour
{
	/// <summary>
	/// Set to the last panel to wake, so other scripts reach the panel without a reference; a
	/// second panel in the scene would replace the first.
	/// </summary>
	public static RepositoryCatcher Instance;
    /// <summary>
    /// Item being dragged from the panel: OnMouseDown sets it and OnMouseUp clears it, and while it
    /// is non-null a drag is in progress.
    /// </summary>
    private GameObject movingObj;
    public List<GameObject> repoSlots;
	public List<GameObject> repoItems;
    public List<GameObject> locks;
    public List<GameObject> slots;
    /// <summary>
    /// Next free slot: AddItemToRepository fills repoSlots and repoItems at this position and then
    /// advances it, so both lists need at least as many entries as items collected.
    /// </summary>
    private int index ;
    private float sec;
    private int min;
    private Text time;
    public bool endGame;
    private void Awake()
    {
	    Instance = this;
    }

    private void Start()
	{
        // Only fuse02 and office012 get the timer panel; in any other scene endGame is set at
        // once, so Update never advances the clock.
        if (SceneManager.GetActiveScene().name == "fuse02" || SceneManager.GetActiveScene().name == "office012")
			StartCoroutine(ActivateHolder());
        else
            endGame = true;
        if (SceneManager.GetActiveScene().name == "fuse02")
            StartCoroutine(AddLeverButton());
    }

    private IEnumerator AddLeverButton()
    {
        GameObject lever = GameObject.Find("lever");
        if (lever != null)
        {
            // Destroy takes effect at the end of the frame, so the coroutine yields once before
            // adding a fresh Button. The new Button carries only the listener below, and the image
            // and canvas group are switched on so it receives clicks.
            Destroy(lever.GetComponent<Button>());
            yield return null;
            Button button = lever.AddComponent<Button>();
            lever.GetComponent<Image>().raycastTarget = true;
            lever.GetComponent<CanvasGroup>().interactable = true;
            lever.GetComponent<CanvasGroup>().blocksRaycasts = true;
            button.transition = Selectable.Transition.None;
            button.onClick.AddListener(() =>
            {
                CheckKeysAtPosition();
            });
        }
    }

    private IEnumerator ActivateHolder()
    {
        // The timer display appears three seconds after scene start; Update only counts once time
        // is assigned here, so counting starts then too.
        yield return new WaitForSeconds(3f);
        GameLogicFind.Instance.score.gameObject.transform.parent.gameObject.SetActive(true);
        time = GameObject.Find("holder/Score").GetComponent<Text>();
        // GetComponentsInChildren includes holder itself, so holder and Score are skipped by name
        // and every other child is hidden, leaving just the clock.
        foreach (RectTransform rt in GameObject.Find("holder").GetComponentsInChildren<RectTransform>())
        {
            if(rt.gameObject.name != "holder" && rt.gameObject.name != "Score")
                rt.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // On touch-only devices, when the first touch ends while something is being dragged, the
        // release goes through OnMouseUp.
        if (!Input.mousePresent)
		{
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended && movingObj != null)
                OnMouseUp();
        }
        if (!endGame && time != null)
        {
            sec += Time.deltaTime;
            // Rolls seconds into minutes; e.g. min 2 and sec 7.8 display as 02:07.
            if (sec >= 60f)
            {
                sec = 0f;
                min++;
            }
            time.text = min.ToString("00") + ":" + Mathf.FloorToInt(sec).ToString("00");
        }
    }

    /// <summary>
    /// Names of panel items whose TransNeedEl carries a non-empty repoID; OnMouseDown looks these
    /// names up to find candidates, so every item in repoItems needs a TransNeedEl.
    /// </summary>
    private List<string> repoItemsName()
    {
        List<string> namesRepoItems = new List<string>();
        foreach(GameObject repoItem in repoItems)
            if (repoItem.GetComponent<TransNeedEl>().repoID != string.Empty)
                namesRepoItems.Add(repoItem.name);
        return namesRepoItems;
    }

	public void AddItemToRepository(string repoID)
	{
	    repoSlots[index].SetActive(true);
        // The item is renamed to its repoID, which is how repoItemsName and OnMouseDown find it
        // again through GameObject.Find.
        repoItems[index].name = repoID;
        // If a slot with a PlaceKeysController exists at this index, the item becomes a draggable
        // key with a TransformKeys holding its ID and index; otherwise the ID goes to its existing
        // TransNeedEl.
        if (slots.Count > index)
        {
            if (slots[index].GetComponent<PlaceKeysController>() != null)
            {
                TransformKeys transformKeys = repoItems[index].AddComponent<TransformKeys>();
                transformKeys.repoID = repoID;
                transformKeys.index = index;
                Destroy(GetComponent<EventTrigger>());
                transformKeys.AddNewEvents();
            }
            else
                repoItems[index].GetComponent<TransNeedEl>().repoID = repoID;
        }
        else
            repoItems[index].GetComponent<TransNeedEl>().repoID = repoID;
        // The icon is loaded from Resources under Images/Repository by ID, so each repoID needs a
        // sprite of that name there.
        repoItems[index].GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Repository/" + repoID);
        GetComponentInParent<GUIPanelResizer>().SetTaskAreaSize();
        index++;
        // In snakesafe, each collected item calls WaitAndEndGame.
        if(SceneManager.GetActiveScene().name == "snakesafe")
            GameLogicPuzzle.Instance.WaitAndEndGame();
    }

    private IEnumerator LockFadeOut(GameObject curLock)
    {
        Image lockImage = curLock.GetComponent<Image>();
        while (lockImage.color.a > 1f)
        {
            lockImage.color = new Color(1f, 1f, 1f, lockImage.color.a - 0.05f);
            yield return new WaitForEndOfFrame();
        }
        curLock.SetActive(false);
    }

    public void OnMouseDown()
    {
        Vector3 mousePos = Input.mousePosition;

        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, mousePos, null, out local);
        RectTransform rt = (RectTransform)transform;
        // Shifts the pivot-relative point so the origin is the panel's bottom-left corner; e.g.
        // with width 200, pivot x 0.5 and local x -30, the result is 70.
        Vector2 touch = new Vector2(local.x + rt.pivot.x * rt.rect.width, local.y + rt.pivot.y * rt.rect.height);
        NortevikUtils.NortevikDebugWarning("REPO_CATCHER : local: x=" + touch.x + " y=" + touch.y);

        List<string> names = new List<string>();
	    names.AddRange(repoItemsName());

		if (names == null)
		return;

		RectTransform repoRect = (RectTransform)transform;
        // search the nearest object
        float minDst = float.MaxValue;
        GameObject minObj = null;
        // Nearest-item search: for each named item that is still active, its center is the mean of
        // its four world corners, converted into panel space. The item is skipped if the center
        // falls outside 0..width by 0..height; otherwise its distance to the touch point is
        // compared with the best so far.
        for (int i = 0; i < names.Count; ++i)
        {
            string itemName = names[i];
            GameObject item = GameObject.Find(itemName);
            if(item == null || !item.activeSelf)
                continue; // no such item
            Vector3 itemCenter = Vector3.zero;
            Vector3[] fourCorners = new Vector3[4];
            item.GetComponent<RectTransform>().GetWorldCorners(fourCorners);
            for(int cornerIndex=0;cornerIndex<fourCorners.Length;++cornerIndex)
                itemCenter += fourCorners[cornerIndex];
            itemCenter = itemCenter / fourCorners.Length;
            Vector3 posInRepo = repoRect.InverseTransformPoint(itemCenter);
            float X = posInRepo.x;
            float Y = posInRepo.y;
            if (X < 0f || X > repoRect.rect.width || Y < 0f || Y > repoRect.rect.height)
            {
                NortevikUtils.NortevikDebugOut("REPO_CATCHER : item OUT of the repo name=" + itemName + "  positionInRepo=" + posInRepo);
                continue; // out off the repo border
            }
	        NortevikUtils.NortevikDebugOut("REPO_CATCHER : item IN the repo name=" + itemName + "  positionInRepo=" + posInRepo);
	        Vector2 itemInRepo = new Vector2(X, Y);
            float dst = Vector2.Distance(itemInRepo, touch);
            if (dst < minDst)
            {
                minDst = dst;
                minObj = item;
            }
        }
	    if (minObj == null)
	    {
            NortevikUtils.NortevikDebugWarning("REPO_CATCHER : no items to move");
            return;
        }
        NortevikUtils.NortevikDebugWarning("REPO_CATCHER : selected item " + minObj.name + " dst=" + minDst);

        // Dragging out of the panel is blocked while GameLogicFind reports that items are still
        // left to collect.
        if(GameLogicFind.Instance != null && !GameLogicFind.Instance.isNullItems)
        {
            NortevikUtils.NortevikDebugWarning("REPO_CATCHER : there are more items to collect");
	        return;
	    }
        TransformKeys trans = minObj.GetComponent<TransformKeys>();
	    TransNeedEl el = minObj.GetComponent<TransNeedEl>();
        // The item is snapped under the pointer before the drag starts, and TransformKeys wins
        // over TransNeedEl when both are enabled.
        if ((trans != null && trans.enabled) || (el != null && el.enabled))
        {            
            Vector3 mouse;
            RectTransformUtility.ScreenPointToWorldPointInRectangle((RectTransform)transform, mousePos, null, out mouse);
            minObj.transform.position = mouse;

            if (trans != null && trans.enabled)
            {
                movingObj = minObj;
                trans.OnMouseDown();
            }
            else if (el != null && el.enabled)
            {
                movingObj = minObj;
                el.OnMouseDown();
            }
            return;
        }
        NortevikUtils.NortevikDebugWarning("REPO_CATCHER : no enabled actors");
    }

    public void OnMouseEnter()
    {
        // On touch devices, entering the panel with nothing held counts as a press.
        if (movingObj == null && !Input.mousePresent)
            OnMouseDown();
    }

    public void OnMouseUp()
    {
        if (movingObj == null)
            return;

        // Hands the release to the same kind of component that started the drag; movingObj is
        // cleared afterwards even if neither component is enabled.
        TransformKeys trans = movingObj.GetComponent<TransformKeys>();
	    TransNeedEl el = movingObj.GetComponent<TransNeedEl>();
	    if (trans != null && trans.enabled)
		    trans.OnMouseUp();
        else if(el != null && el.enabled)
            el.OnMouseUp();
        movingObj = null;
    }

    public void CheckKeysAtPosition()
    {
        // res stays true only if every non-null slot holds a key whose TransformKeys repoID
        // matches the slot's waitID. An empty slot makes it false, and an empty slots list leaves
        // it true.
        bool res = true;
        foreach (GameObject go in slots)
        {
            if (go != null)
            {
                if (go.GetComponent<PlaceKeysController>().keyAtThePlace != null)
                    res = (res && go.GetComponent<PlaceKeysController>().waitID == go.GetComponentInChildren<TransformKeys>().repoID);
                else
                    res = false;
            }
        }
        // Outcome per scene: fuse02 plays either the success or the failure lever sequence, while
        // office012 and Thron act only on success; success also sets endGame, which stops the
        // timer.
        if (SceneManager.GetActiveScene().name == "fuse02")
        {
            if (res)
            {
                StartCoroutine(SwitchToOn());
                endGame = true;
            }
            else
                StartCoroutine(FailSwitch());
        }
        else if (SceneManager.GetActiveScene().name == "office012")
        {
            if (res)
            {
                StartCoroutine(EndOffice());
                endGame = true;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Thron")
        {
            if (res)
            {
                StartCoroutine(ThronGameOver());
                endGame = true;
            }
        }
    }

    private IEnumerator SwitchToOn()
    {
        // The lever stays unclickable from here on. The yellow lamp gains 0.05 alpha per frame,
        // about 20 frames from fully transparent, and the score is saved two seconds after the
        // text shows.
        GameObject.Find("lever").GetComponent<Button>().interactable = false;
        GameObject.Find("lever").GetComponent<AnimatedItemController>().triggerActive = true;
        yield return new WaitForSeconds(1.5f);
        Image yellow = GameObject.Find("lampyellow").GetComponent<Image>();
        while (yellow.color.a < 1f)
        {
            yellow.color = new Color(1f, 1f, 1f, yellow.color.a + 0.05f);
            yield return new WaitForEndOfFrame();
        }
        GameObject.Find("TextPanel").GetComponent<TextPanelWorker>().DisplayText(true, LocalizationManager.Instance.ResetValueStr());
        yield return new WaitForSeconds(2f);
        SetScoreAndEndGame();
    }

    private IEnumerator FailSwitch()
    {
        // Failure: the red lamp fades up and back down, and then the lever becomes clickable again
        // so the player can retry.
        GameObject.Find("lever").GetComponent<Button>().interactable = false;
        GameObject.Find("lever").GetComponent<AnimatedItemController>().triggerActive = true;
        yield return new WaitForSeconds(1.5f);
        Image red = GameObject.Find("lampred").GetComponent<Image>();
        while (red.color.a < 1f)
        {
            red.color = new Color(1f, 1f, 1f, red.color.a + 0.05f);
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.5f);
        while (red.color.a > 0f)
        {
            red.color = new Color(1f, 1f, 1f, red.color.a - 0.05f);
            yield return new WaitForEndOfFrame();
        }
        GameObject.Find("lever").GetComponent<Button>().interactable = true;
    }

    private IEnumerator EndOffice()
    {
        // Slots are moved under the cubes so the placed keys follow the cube animations; the cubes
        // then stop catching raycasts and the next-level transition is enabled.
        slots[1].GetComponent<RectTransform>().SetParent(GameObject.Find("leftcube").GetComponent<RectTransform>());
        slots[0].GetComponent<RectTransform>().SetParent(GameObject.Find("rightcube").GetComponent<RectTransform>());
        GameObject.Find("leftcube").GetComponent<AnimatedItemController>().triggerActive = true;
        GameObject.Find("leftcube").GetComponent<Image>().raycastTarget = false;
        GameObject.Find("rightcube").GetComponent<AnimatedItemController>().triggerActive = true;
        GameObject.Find("rightcube").GetComponent<Image>().raycastTarget = false;
        GameObject.Find("GameController").GetComponent<TransitionNext>().enabled = true;
        GameObject.Find("GameController").GetComponent<TransitionNext>().button.GetComponent<Image>().color = Color.white;
        GameObject.Find("TextPanel").GetComponent<TextPanelWorker>().DisplayText(true, LocalizationManager.Instance.ResetValueStr());
        yield return new WaitForSeconds(1.1f);
    }

    public IEnumerator ThronGameOver()
    {
        yield return new WaitForSeconds(1f);
        GameObject.Find("slot heart").SetActive(false);
        GameObject.Find("Thron").GetComponent<Image>().color = Color.white;
        GameObject.Find("Thron").GetComponent<AnimatedItemController>().triggerActive = true;
        yield return new WaitForSeconds(1f);
        Image lightImage = GameObject.Find("light").GetComponent<Image>();
        // This local time hides the time field. It drops by 0.1 per pass, so the light's alpha
        // rises by 0.1 about fifty times.
        float time = 5f;
        while (time > 0f)
        {
            time -= 0.1f;
            lightImage.color = new Color(1f, 1f, 1f, lightImage.color.a + 0.1f);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Awards three stars to the current level and moves to the next build index.
        AppController.SetStarsForLevel(Application.loadedLevel, 3);
        AppController.Instance.MoveToLevel(Application.loadedLevel + 1, false);
        yield return new WaitForSeconds(Time.deltaTime);
    }

    public void SetScoreAndEndGame()
    {
        // Score is elapsed whole seconds, e.g. 1 min 12.6 s gives 72.
        AppController.Instance.ScoreValue = min * 60 + (int)sec;
        GameObject.Find("GameController").GetComponent<EndGame>().DialogTrue();
    }
}
