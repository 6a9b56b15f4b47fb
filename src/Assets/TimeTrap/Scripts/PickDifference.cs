/*
 * Handles a found difference: each clickable object has a twin with the same name in the opposite
 * list on GameLogicDifference. PickDiffRight and PickDiffLeft mirror each other. Each finds the
 * twin in the other side's list, disables both buttons and circles both through CreatCycle. It
 * then takes both out of the lists, scores through ChangeScore, calls CheckCountDifference and
 * plays the found sound. Scoring writes to the shared AppController totals and restarts the
 * DifferenceTimer countdown.
 */
using UnityEngine;
using UnityEngine.UI;

using timetrap.domain;

public class PickDifference : MonoBehaviour {

	public GameObject popUpScorePrefab;
	string itemName;

	/// <summary>
	/// Advanced once for each non-matching entry during the scan, then used as the position handed
	/// to RemoveAt for the matching entry.
	/// </summary>
	int index=0;
	int count; // Отображаемое значение счёта, присутствующее в GUI.

	void Start () {
		itemName = gameObject.name;
	}
	
	public void PickDiffRight(){

		foreach(GameObject data in GameLogicDifference.Instance.selectedElementsLeft){
			if(data.name == this.itemName){
				data.gameObject.GetComponent<Button>().interactable = false;
				CreatCycle(gameObject, data);
				// The loop breaks right after RemoveAt because changing a List while foreach
				// enumerates it would throw on the next step. When no entry matches, nothing
				// leaves the left list, but the score below still changes.
				GameLogicDifference.Instance.selectedElementsLeft.RemoveAt(this.index);
				break;
			} else index ++;
		}
		ChangeScore ();
        this.gameObject.GetComponent<Button>().interactable = false;
		GameLogicDifference.Instance.CheckCountDifference ();

		GameLogicDifference.Instance.selectedElementsRight.Remove (gameObject);

        if (AppController.Instance.AudioManager.FoundSource != null)
        {
            AppController.Instance.AudioManager.PlayFound();
        }
    }


    public void PickDiffLeft(){

		foreach(GameObject data in GameLogicDifference.Instance.selectedElementsRight){
			if(data.name == this.itemName){
                data.GetComponent<Button>().interactable = false;
                    CreatCycle(gameObject, data);
				GameLogicDifference.Instance.selectedElementsRight.RemoveAt(this.index);
				break;
			} else index ++;
		}
		ChangeScore ();
        this.gameObject.GetComponent<Button>().interactable = false;
		GameLogicDifference.Instance.CheckCountDifference ();

		GameLogicDifference.Instance.selectedElementsLeft.Remove (this.gameObject);

        if (AppController.Instance.AudioManager.FoundSource != null)
        {
            AppController.Instance.AudioManager.PlayFound();
        }
    }

    /// <summary>
    /// Both circles take their size from gameThis, the clicked object: its rect plus 10 in each
    /// dimension, with 35 as the floor, so a 20x50 rect gives 35x60. Each circle goes under its
    /// target's parent at the target's local position.
    /// </summary>
    void CreatCycle(GameObject gameThis, GameObject gameOther){
		float minSize = 35;
		GameObject cycle = Instantiate (GameLogicDifference.Instance.cycle);
		cycle.transform.SetParent (gameThis.transform.parent);
		cycle.GetComponent<RectTransform> ().sizeDelta = new Vector2(Mathf.Max(gameThis.GetComponent<RectTransform>().rect.width+10, minSize), Mathf.Max(gameThis.GetComponent<RectTransform>().rect.height+10, minSize));
		cycle.transform.localPosition = gameThis.transform.localPosition;
		cycle.transform.localScale = new Vector3(1, 1, 1);

		cycle = Instantiate (GameLogicDifference.Instance.cycle);
		cycle.transform.SetParent (gameOther.transform.parent);
		cycle.transform.localPosition = gameOther.transform.localPosition;
		cycle.GetComponent<RectTransform> ().sizeDelta = new Vector2(Mathf.Max(gameThis.GetComponent<RectTransform>().rect.width+10, minSize), Mathf.Max(gameThis.GetComponent<RectTransform>().rect.height+10, minSize));
		cycle.transform.localScale = new Vector3(1, 1, 1);
	}

	void ChangeScore()
	{
		// Points for this find are 1000 times the current multiplier, which is then raised by one:
		// with a multiplier of 3 the find is worth 3000 and the next one uses 4.
		count = 1000;
		count *= AppController.Instance.ScoreMultiplierValue;
		AppController.Instance.ScoreMultiplierValue++;
		//Дополнительный счет в виде всплывающей надписи
		if (popUpScorePrefab != null) 
		{
			GameObject popUpScore = Instantiate (popUpScorePrefab);
			popUpScore.name = "AddToScoreText";
            popUpScore.transform.SetParent(GameObject.Find("GUIPanelCanvas").transform);
            popUpScore.GetComponent<Text> ().text = "+" + count.ToString ();

            RectTransform RT = gameObject.GetComponent<RectTransform>();
            RectTransform RT2 = popUpScore.GetComponent<RectTransform>();
            
            // centerPoint is the middle of the item's anchor box, and its quadrant places a 0.12
            // by 0.08 box diagonally toward the parent's centre. For anchors (0.2,0.1)-(0.3,0.2)
            // the centre (0.25,0.15) is lower left, so the popup spans (0.3,0.2)-(0.42,0.28), just
            // above and right of the item.
            Vector2 centerPoint = new Vector2( (RT.anchorMax.x - RT.anchorMin.x) / 2.0f + RT.anchorMin.x, (RT.anchorMax.y - RT.anchorMin.y) / 2.0f + RT.anchorMin.y );
            if (centerPoint.x < 0.5f && centerPoint.y < 0.5f) {
                RT2.anchorMin = RT.anchorMax;
                RT2.anchorMax = new Vector2(RT2.anchorMin.x + 0.12f, RT2.anchorMin.y + 0.08f);
            }
            else if (centerPoint.x >= 0.5f && centerPoint.y < 0.5f) {
                RT2.anchorMin = new Vector2(RT.anchorMin.x - 0.12f, RT.anchorMax.y);
                RT2.anchorMax = new Vector2(RT2.anchorMin.x + 0.12f, RT2.anchorMin.y + 0.08f);
            }
            else if (centerPoint.x < 0.5f && centerPoint.y >= 0.5f) {
                RT2.anchorMin = new Vector2(RT.anchorMax.x, RT.anchorMin.y - 0.08f);
                RT2.anchorMax = new Vector2(RT2.anchorMin.x + 0.12f, RT2.anchorMin.y + 0.08f);
            }
            else {
                RT2.anchorMax = RT.anchorMin;
                RT2.anchorMin = new Vector2(RT2.anchorMax.x - 0.12f, RT2.anchorMax.y - 0.08f);
            }

            RT2.sizeDelta = Vector2.zero;
            RT2.offsetMax = Vector2.zero;
            RT2.offsetMin = Vector2.zero;

			popUpScore.transform.localScale = Vector3.one;
		}

		// From here count holds the new running total rather than this find's points; the popup
		// has already taken the increment, and the GUI below shows the total.
		count += AppController.Instance.ScoreValue;
		AppController.Instance.ScoreValue = count;

		if (!DifferenceTimer.Instance.score.gameObject.transform.parent.gameObject.activeSelf) 
		{
			DifferenceTimer.Instance.score.gameObject.transform.parent.gameObject.SetActive (true);
		}

		DifferenceTimer.Instance.score.text = count.ToString ();
		DifferenceTimer.Instance.multi.text = "x" + AppController.Instance.ScoreMultiplierValue.ToString();
		// Each find adds 0.2 to countClick and sets the countdown to 5 / countClick, so it
		// shortens as finds add up: 5 at countClick 1.0, about 4.17 at 1.2. timeScoreFull keeps
		// that starting value.
		DifferenceTimer.Instance.countClick+=0.2f;
		DifferenceTimer.Instance.timeScore = 5/DifferenceTimer.Instance.countClick;
		DifferenceTimer.Instance.timeScoreFull = DifferenceTimer.Instance.timeScore;
		DifferenceTimer.Instance.countPress=0;
		DifferenceTimer.Instance.startTimer = true;
	}
}
