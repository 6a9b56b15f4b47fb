/*
 * Drives a hidden-object item from the tap until it leaves the scene. Pick returns early once the
 * item is picked. Otherwise it plays the found sound, updates the matching task entry on
 * GameLogicFind's text panel, adds points and starts AnimItem. AnimItem grows the item toward the
 * screen centre and back, then VerificationItem picks its end. A needed item tagged Message shows
 * the parent of mess and flies away, and a needed cable returns to a UI slot through ItemBackToUI.
 * Any other item is passed to the repository when repoID is not empty, then flies off spinning
 * until DestroyItem removes it. DestroyWord and ItemBackToUI refill the task list and set
 * isNullItems once no words remain.
 */
using System.Collections;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using DG.Tweening;

public class PickItem : MonoBehaviour {

	public GameObject mess;
	public Sprite fusecabel;
	public GameObject lassoGO;
    public GameObject popUpScorePrefab;

    public string repoID;

	Vector3 startPosition;
	Vector3 movetoPosition;
	/// <summary>
	/// dist and size are shared by AnimItem's phases: dist counts down from 1.5 in each phase, and
	/// size is the current uniform scale, starting at 1.
	/// </summary>
	float dist = 1.5f;
	float size = 1f;

	bool isPick = false;
	bool isFindChild = false;

	string strLocal;
	GameObject textItem;

	Transform objectsUp;
	Transform objectsDown;

	int pointNum = 0;
	int count; // Отображаемое значение счёта, присутствующее в GUI.

	void Start () {
		if (GameLogicFind.Instance != null) {
			strLocal = GameLogicFind.Instance.TranslateWord(gameObject.name);
		}
	}

	public void Pick(){

		if (GameLogicFind.Instance != null) {
			GameButtonsPanel.Instance.DarkItem ();
		}

		if (isPick) {
            return;
        }


        //Звуковой эффект <<найден предмет>>
        if (AppController.Instance.AudioManager.FoundSource != null)
        {
            AppController.Instance.AudioManager.PlayFound();
        }

        if (null != lassoGO)
        {
            lassoGO.transform.gameObject.SetActive(false);
        }

        // StartCoroutine runs AnimItem up to its first yield at once, so the button and raycasts
        // are already off before Pick goes on.
        StartCoroutine (AnimItem (true));
		if (GameLogicFind.Instance != null) {

			GameLogicFind.Instance.activeItems.Remove(gameObject);

			//Звуковой эффект <<найден предмет>>
			if (AppController.Instance.AudioManager.FoundSource != null)
			{
				AppController.Instance.AudioManager.PlayFound();
			}

			TextPanelWorker textWorker = GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>();
			textItem = textWorker.GetElementWithName (gameObject.name, true);
			TaskObjectScript taskObj = textItem.GetComponent<TaskObjectScript> ();

			// An item needed several times only counts down, so Count 3 becomes 2 and the entry
			// stays. On the last one the entry is marked picked, its text Animator gets the Play
			// trigger, and DestroyWord handles removal 1.5 s later.
			if (taskObj.Count > 1)
			{
				taskObj.Count--;
				taskObj.UpdateText ();
			}
			else
			{
				taskObj.Count = 0;

				textItem.GetComponent<TaskObjectScript>().IsPicked = true;
				Animator tmpAnim = taskObj.TextObject.GetComponent<Animator> ();
				if (tmpAnim != null)
				{
					tmpAnim.SetTrigger ("Play");
				}
				StartCoroutine (DestroyWord());
			}
			ChangeScore ();
			isPick = true;

			if (GameLogicFind.Instance != null) {
				//Сбрасываем счетчик комбо-множителя для скоринга
				GameLogicFind.Instance.countPress = 0;
			}
		}
	}

	public void ChangeScore()
	{
		// Points per find come from the level parameters looked up by the active scene's name,
		// times the multiplier: ItemScore 500 with multiplier 2 gives 1000 and raises the
		// multiplier to 3.
		count = AppController.getLevelParameters (SceneManager.GetActiveScene().name).ItemScore;
		count *= AppController.Instance.ScoreMultiplierValue;
		AppController.Instance.ScoreMultiplierValue++;

        //Дополнительный счет в виде всплывающей надписи
        if (popUpScorePrefab != null) {
            GameObject popUpScore = Instantiate(popUpScorePrefab);
            popUpScore.name = "PopUpScoreText";
            popUpScore.transform.SetParent(gameObject.transform.parent);
            popUpScore.GetComponent<Text>().text = "+" + count.ToString();

            RectTransform RT = gameObject.GetComponent<RectTransform>();
            RectTransform RT2 = popUpScore.GetComponent<RectTransform>();

            if (RT.anchoredPosition != Vector2.zero)
            {
                RT2.anchorMin = new Vector2(0, 1);
                RT2.anchorMax = new Vector2(0, 1);
                RT2.anchoredPosition = RT.anchoredPosition;
                RT2.sizeDelta = new Vector2(Screen.width * 0.1f, Screen.height * 0.1f);
            }

            float newWidth = 0.12f;
            // The centre of the item's anchor box picks a 0.12 by 0.08 box diagonally toward the
            // parent's centre. For example, a centre at (0.7,0.8) is upper right, so the popup
            // ends at the item's anchorMin and reaches 0.12 left and 0.08 down from it.
            Vector2 centerPoint = new Vector2((RT.anchorMax.x - RT.anchorMin.x) / 2.0f + RT.anchorMin.x, (RT.anchorMax.y - RT.anchorMin.y) / 2.0f + RT.anchorMin.y);
            if (centerPoint.x < 0.5f && centerPoint.y < 0.5f)
            {
                RT2.anchorMin = RT.anchorMax;
                RT2.anchorMax = new Vector2(RT2.anchorMin.x + newWidth, RT2.anchorMin.y + 0.08f);
            }
            else if (centerPoint.x >= 0.5f && centerPoint.y < 0.5f)
            {
                RT2.anchorMin = new Vector2(RT.anchorMin.x - newWidth, RT.anchorMax.y);
                RT2.anchorMax = new Vector2(RT2.anchorMin.x + newWidth, RT2.anchorMin.y + 0.08f);
            }
            else if (centerPoint.x < 0.5f && centerPoint.y >= 0.5f)
            {
                RT2.anchorMin = new Vector2(RT.anchorMax.x, RT.anchorMin.y - 0.08f);
                RT2.anchorMax = new Vector2(RT2.anchorMin.x + newWidth, RT2.anchorMin.y + 0.08f);
            }
            else
            {
                RT2.anchorMax = RT.anchorMin;
                RT2.anchorMin = new Vector2(RT2.anchorMax.x - newWidth, RT2.anchorMax.y - 0.08f);
            }

            RT2.offsetMax = Vector2.zero;
            RT2.offsetMin = Vector2.zero;
            RT2.anchoredPosition = RT.anchoredPosition;
        }

        count += AppController.Instance.ScoreValue;
        AppController.Instance.ScoreValue = count;

        // With isTimer set, the total is still stored, but the score and multiplier text is left
        // unchanged.
        if (!GameLogicFind.Instance.isTimer)
        {
            if (!GameLogicFind.Instance.score.gameObject.transform.parent.gameObject.activeSelf)
            {
                GameLogicFind.Instance.score.gameObject.transform.parent.gameObject.SetActive(true);
            }

            GameLogicFind.Instance.score.text = count.ToString();
            GameLogicFind.Instance.multi.text = "x" + AppController.Instance.ScoreMultiplierValue.ToString();
        }

        // Each find adds 0.2 to countClick and sets timeScore to 5 / countClick, which is 5 at 1.0
        // and about 4.17 at 1.2; scoreper starts from that same value.
        GameLogicFind.Instance.countClick += 0.2f;
		GameLogicFind.Instance.timeScore = 5/GameLogicFind.Instance.countClick;
		GameLogicFind.Instance.isStartTimer = true;
		GameLogicFind.Instance.scoreper = GameLogicFind.Instance.timeScore;
	}

	public IEnumerator AnimItem(bool playmoveto)
	{
		gameObject.transform.SetAsLastSibling ();
		startPosition = gameObject.transform.position;
		movetoPosition = new Vector3 (Screen.width / 2, Screen.height / 2, startPosition.z);

		gameObject.GetComponent<Button> ().interactable = false;
		gameObject.GetComponent<CanvasGroup> ().blocksRaycasts = false;

		int countMove = 0;
		bool moveright = false;
		bool moveleft = true;
		// countMove is 0 on the first pass, so playmoveto is cleared and the loop body runs once:
		// one phase toward the centre and one back. Passing false skips straight to the scale
		// reset and VerificationItem.
		while (playmoveto) {
			dist = 1.5f;
			if (countMove == 0) {
				playmoveto = false;
			}
			if (moveleft) {
				// A phase lasts until about 0.5 s of summed frame time has come off dist (from 1.5
				// to below 1), roughly 30 steps at 60 fps. The item moves at up to 100 units per
				// second, while size grows by frame time until it passes 1.5.
				while (dist >= 1f) {
					dist -= Time.deltaTime;
					if (size <= 1.5f) {
						size += Time.deltaTime;
					}
					gameObject.transform.localScale = new Vector3 (size, size, 1);
					gameObject.transform.position = Vector3.MoveTowards (gameObject.transform.position, movetoPosition, 100f * Time.deltaTime);
					yield return new WaitForSeconds (Time.deltaTime);
				}
				dist = 1.5f;
				moveleft = false;
				moveright = true;
			}
			if (moveright) {
				while (dist >= 1f) {
					dist -= Time.deltaTime;
					if (size >= 1) {
						size -= Time.deltaTime;
					}
					gameObject.transform.localScale = new Vector3 (size, size, 1);
					gameObject.transform.position = Vector3.MoveTowards (gameObject.transform.position, startPosition, 100f * Time.deltaTime);
					yield return new WaitForSeconds (Time.deltaTime);
				}
				dist = 1.5f;
				moveleft = true;
				moveright = false;
			}
			countMove++;
		}
		gameObject.transform.localScale = new Vector3 (1, 1, 1);
		VerificationItem ();
	}

	void VerificationItem(){
		bool boolNeed = false;
		if (GameLogicFind.Instance != null) {
			// An item is needed when its name equals that of an entry in needItems; the scan stops
			// at the first null entry, so entries after it are not checked.
			foreach (GameObject objectUI in GameLogicFind.Instance.needItems) {
				if (objectUI == null) {
					break;
				}
				if(this.gameObject.name != null && this.gameObject.name.Equals(objectUI.name)){
					boolNeed = true;
					break;
				}
			}
		}
		if (boolNeed) {
			if (this.gameObject.tag == "Message") {
				mess.GetComponent<RectTransform> ().parent.gameObject.SetActive (true);

				if (GameLogicFind.Instance != null) {
					//обнуляем визуализацию таймера скоринга на время показа сообщения
					GameLogicFind.Instance.pauseScoreTimer = true;
                }

                dist = 2.0f;

                movetoPosition = new Vector3(-50, Screen.height + 150);
				transform.DOMove(movetoPosition, 3).OnComplete(DestroyItem);
				transform.DOPlay();
				return;
			} else if (this.gameObject.tag == "cable") {
				// A needed cable picks its panelUIPoint slot by name: green wire 1, red wire 0,
				// blue wire 2, and any other name 0.
				switch (this.gameObject.name) {
				case "green wire" : 
					StartCoroutine(ItemBackToUI(1));
						break;
				case "red wire" : 
					StartCoroutine(ItemBackToUI(0));
						break;
				case "blue wire" :
					StartCoroutine(ItemBackToUI(2));
						break;
				default:
					StartCoroutine(ItemBackToUI(0));
					break;
				}
				return;
			} 
		} 

		if (repoID != string.Empty)
		{
            RepositoryCatcher.Instance.AddItemToRepository(repoID);
		}

		movetoPosition = new Vector3 (-50,Screen.height + 150);
		transform.DOMove(movetoPosition, 2).OnComplete(DestroyItem);
		// The rotation loops forever with a linear ease, one full turn per second, until the 2 s
		// move completes and DestroyItem destroys the object.
		transform.DOLocalRotate(Vector3.forward * 360, 1, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
		transform.DOPlay();
	}

	void DestroyItem(){
        NortevikUtils.NortevikDebugOut("TIMETRAP PickItem : DestroyItem - " + gameObject.name);
		Destroy (this.gameObject);
	}

	IEnumerator DestroyWord () {
		yield return new WaitForSeconds (1.5f);

		if (null != textItem)
		{
			TaskObjectScript taskObj = textItem.GetComponent<TaskObjectScript> ();

			if (null != taskObj && taskObj.Count == 0)
			{
				GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>().removeComponent(textItem);
			}
		}
        else
        {
            NortevikUtils.NortevikDebugWarning("TIMETRAP PickItem : DestroyItem - textItem == null");
        }

		// After the list is refilled, an empty panel is handled in one of two ways. With a
		// RepositoryPanel present, TransitionNext is enabled only if the repository has no slots
		// and its button is set. In every other case isNullItems is raised.
		GameLogicFind.Instance.AddSelectedItemsToTextPanel ();

		if (GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker> ().WordsCount == 0) {
			if (GameObject.Find ("RepositoryPanel") != null) {
				if (RepositoryCatcher.Instance.slots.Count <= 0 && GameObject.Find ("GameController").GetComponent<TransitionNext> ().button != null) {
					GameObject.Find ("GameController").GetComponent<TransitionNext> ().enabled = true;
				} else {
                    GameLogicFind.Instance.isNullItems = true;
				}
			} else {
                GameLogicFind.Instance.isNullItems = true;
            }
		}
		yield return null;	
	}

	/// <summary>
	/// Zooms LevelCanvas over 2 s: the CanvasScaler factor moves toward the larger of 2 and current
	/// + 0.5 (0.8 gives 2, 1.8 gives 2.3). Meanwhile the ScrollRect is lerped from its current
	/// position toward the centre of obj's anchor box, which makes the scroll ease in.
	/// </summary>
	IEnumerator ScaleTo(GameObject obj){
		GameObject canvas = GameObject.Find ("LevelCanvas");
		ScrollRect scroll = canvas.GetComponentInChildren<ScrollRect> ();
		RectTransform RT = obj.GetComponent<RectTransform> ();
		Vector2 newNormalizedPosition = (RT.anchorMin + RT.anchorMax) / 2f;
		float originalScale = canvas.GetComponent<CanvasScaler> ().scaleFactor;
		float targetScale = Mathf.Max(2, originalScale + 0.5f);

		float elapsedTime = 0;
		float time = 2;
		while (elapsedTime < time){
			Vector2 newScrollPosition = Vector2.Lerp(scroll.normalizedPosition, newNormalizedPosition, (elapsedTime / time));
			canvas.GetComponent<CanvasScaler> ().scaleFactor = Mathf.Lerp (originalScale, targetScale, elapsedTime / time);
			scroll.normalizedPosition = newScrollPosition;
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}

	public IEnumerator ItemBackToUI(int index){
		gameObject.transform.SetParent (GameLogicFind.Instance.panelUIPoint [index].transform.parent.transform);

		gameObject.GetComponent<RectTransform> ().pivot = new Vector2 (0f, 1f);
        gameObject.GetComponent<RectTransform> ().anchorMin = new Vector2(0f, 1f);
        gameObject.GetComponent<RectTransform> ().anchorMax = new Vector2(0f, 1f);

        gameObject.GetComponent<Button> ().interactable = true;
		gameObject.GetComponent<CanvasGroup> ().blocksRaycasts = true;
		// Distance is measured before each step of at most 10 units, so the loop ends on the step
		// after the item comes within 1 unit; from 95 units away that takes 11 steps.
		float dist = 10f;
		while (dist > 1) {
			dist = Vector3.Distance (transform.position, GameLogicFind.Instance.panelUIPoint [index].transform.position);
			gameObject.transform.position = Vector3.MoveTowards (gameObject.transform.position, GameLogicFind.Instance.panelUIPoint [index].transform.position, 10f);
			yield return new WaitForSeconds (Time.deltaTime);
		}

		gameObject.transform.SetParent (GameLogicFind.Instance.panelUIPoint[index].transform);
		gameObject.transform.localScale = Vector3.one;

        // Disabling this PickItem does not stop the coroutine that is running, because Unity stops
        // coroutines only on deactivating the GameObject, destroying the behaviour, or an explicit
        // stop; TransNeedEl is enabled in its place.
        gameObject.GetComponent<PickItem>().enabled = false;
        gameObject.GetComponent<TransNeedEl>().enabled = true;

		if (fusecabel != null) {
			gameObject.GetComponent<Image> ().sprite = fusecabel;
		}

		gameObject.GetComponent<RectTransform>().pivot = new Vector2 (0.5f, 0.5f);
		gameObject.GetComponent<RectTransform>().anchorMin = new Vector2 (0, 0);
		gameObject.GetComponent<RectTransform>().anchorMax = new Vector2 (1, 1);
		gameObject.GetComponent<RectTransform>().offsetMax = new Vector2 (0, 0);
		gameObject.GetComponent<RectTransform>().offsetMin = new Vector2 (0, 0);

		// Unlike DestroyWord, this removes the entry at once without checking Count, then refills
		// the list and sets isNullItems when no words remain.
		GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker>().removeComponent(textItem);
		GameLogicFind.Instance.AddSelectedItemsToTextPanel ();

		if (GameLogicFind.Instance.TextPanel.GetComponent<TextPanelWorker> ().WordsCount == 0) {
			GameLogicFind.Instance.isNullItems = true;
		}

		yield return new WaitForSeconds (Time.deltaTime);	
	}
}
