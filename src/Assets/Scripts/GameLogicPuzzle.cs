/*
 * Runs a rotate-the-pieces puzzle. On start, each piece in allActiveItems is turned by a random
 * multiple of rotationAngle, and the flag array puzzlesRot is sized to match, while Update shows
 * the elapsed time as mm:ss. CheckPuzzleRotation sums the flags, and once the sum equals the piece
 * count it locks the pieces, stops the clock and ends the level. In the "snakesafe" scene that
 * means a fade and a key reveal; otherwise a win dialog opens after two seconds, and GameEnd
 * scores by total elapsed seconds.
 */
using System.Collections;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

public class GameLogicPuzzle : MonoBehaviour
{
	public static GameLogicPuzzle Instance;
	
	public List<GameObject> allActiveItems;

	public GameObject items;
	public GameObject dialogWin;
	public GameObject hint;
	
	public Sprite bg;
	
	public Text findText;
    [SerializeField]
	private Text time;
    public Text scope;
	
	public float rotationAngle = 90;
	/// <summary>
	/// One entry per piece, indexed like allActiveItems; entries are summed against the piece count
	/// to decide whether the puzzle is solved.
	/// </summary>
	public int[] puzzlesRot;
	
	public bool isTriangles;
	public bool isHexagonal;
	
	private bool endGame;
	
	private float sec;
	private int min;

	int keepPreviewHintCount;
	
	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		keepPreviewHintCount = AppController.Instance.nortevikPlayer.FeaturePreviewHint;
		string taskPanelText = LanguageController.Instance.GetString("Solve the puzzle");
		if(taskPanelText.Equals(string.Empty)){
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicPuzzle : taskPanelText is empty in "+SceneManager.GetActiveScene().name);
		}
		if(null != findText && null != findText.GetComponent<TextPanelWorker>()){
			findText.GetComponent<TextPanelWorker>().DisplayText(true, taskPanelText);
		}else{
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicPuzzle : "+SceneManager.GetActiveScene().name+" has empty findText field");
		}

		if(isTriangles)
		{
			rotationAngle = 120;
		}
		
		// Checked last, so hexagonal wins when both flags are set.
		if(isHexagonal)
		{
			rotationAngle = 60;
		}
		
		// Must be sized before RandomRotatePuzzles writes into it.
		puzzlesRot = new int[allActiveItems.Count];
		RandomRotatePuzzles(allActiveItems);

		if(!Instance.time.gameObject.transform.parent.gameObject.activeSelf)
		{
			Instance.time.gameObject.transform.parent.gameObject.SetActive(true);
		}
	}

	void OnApplicationQuit()
	{
		NortevikUtils.NortevikDebugOut("***** GameLogicPuzzle:OnApplicationQuit");
		StopAllCoroutines ();
	}

	void Update()
	{
		if(!endGame)
		{
			sec += Time.deltaTime;
			// At 60 the seconds reset to 0, so any fraction above 60 is dropped.
			if(sec >= 60)
			{
				sec = 0;
				min++;
			}
            time.text = min.ToString("00") + ":" + Mathf.FloorToInt(sec).ToString("00");
		}
		else
		{
			return;
		}
		
	}
	
	/// <summary>
	/// Integer Random.Range excludes its upper bound: 90 degrees gives 1 to 3 (90, 180 or 270), 120
	/// gives 1 or 2, and 60 gives 1 to 5. The default case leaves the rotation alone and marks the
	/// piece 1, indexed by its position in the passed list, which must line up with allActiveItems.
	/// </summary>
	public void RandomRotatePuzzles(List<GameObject> items)
	{
		foreach (GameObject item in items)
		{
			switch (Random.Range(1, Mathf.CeilToInt(360 / rotationAngle)))
			{
				case 1:
					item.transform.rotation = Quaternion.Euler(0, 0, rotationAngle);
				break;
				case 2:
					item.transform.rotation = Quaternion.Euler(0, 0, rotationAngle * 2);
				break;
				case 3:
					item.transform.rotation = Quaternion.Euler(0, 0, rotationAngle * 3);
				break;
				case 4:
					item.transform.rotation = Quaternion.Euler(0, 0, rotationAngle * 4);
				break;
				case 5:
					item.transform.rotation = Quaternion.Euler(0, 0, rotationAngle * 5);
				break;
				default:
					puzzlesRot[items.IndexOf(item)] = 1;
				break;
			}
		}
	}

	//go through all rotations to check if correct
	public void CheckPuzzleRotation()
	{
		int sum = 0;
		foreach (int i in puzzlesRot)
		{
			sum += i;
		}
		
		NortevikUtils.NortevikDebugOut("Puzzle:: puzzlesRot=" + string.Join(",", puzzlesRot) + " sum=" + sum);
        
		//if sum == count of puzzle objects -> puzzle is solved
		if (sum == allActiveItems.Count)
		{
			foreach (GameObject item in allActiveItems)
			{
				// Blocks further clicks on the pieces once solved.
				item.GetComponent<CanvasGroup>().blocksRaycasts = false;
			}
			endGame = true;
            
			GameObject panel = GameObject.Find("GuiPanel");
			if(null != panel)
			{
				panel.GetComponent<GUIPanelResizer>().HintButton.transform.Find("timer").gameObject.SetActive(false);
			}

			if(SceneManager.GetActiveScene().name == "snakesafe")
			{
				StartCoroutine (Snakesafe());
			}
			else
			{
				WaitAndEndGame ();
			}
		}
	}

	public void WaitAndEndGame()
	{
		findText.text = LanguageController.Instance.GetString("Well done!");
		// Invoke looks GameEnd up by its string name, so renaming that method stops the dialog
		// from opening.
		Invoke("GameEnd", 2f);
	}
	
	/// <summary>
	/// Waits about 2 s in 0.1 s steps (20 waits), then reveals the key while the pieces fade.
	/// GameEnd is not called on this path.
	/// </summary>
	IEnumerator Snakesafe()
	{
		float time = 2f;
		while (time > 0f)
		{
			time -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
        findText.text = LanguageController.Instance.GetString("You may now take the key");
        GameObject key = GameObject.Find("key");
		StartCoroutine(FadeOut());
		key.GetComponent<Button>().interactable = true;
		key.GetComponent<Image>().color = new Color(1, 1, 1, 1);
		key.GetComponent<CanvasGroup>().blocksRaycasts = true;
		
		yield return new WaitForSeconds(Time.deltaTime);
	}
	
	IEnumerator FadeOut()
	{
		// Alpha drops by 0.05 each frame, so the fade lasts about 20 frames before the pieces are
		// deactivated.
		var alpha = 1.0f;
		while (alpha > 0.0f)
		{
			alpha -= 0.05f;
			foreach (GameObject item in allActiveItems)
			{
				item.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
			}
			yield return null;
		}
		foreach (GameObject item in allActiveItems)
		{
			item.SetActive(false);
		}
	}

	public void GameEnd()
	{
		NortevikUtils.NortevikDebugOut("TIMETRAP - GameLogicPuzzle - GameEnd");
		dialogWin.SetActive(true);
		AppController.Instance.PlayedLevelsRateCount++;
		AppController.Instance.CheckRateDialog();

		if(null != GameButtonsPanel.Instance && GameButtonsPanel.Instance.countHint == 0){
			AppController.Instance.AchivLevelsWithoutHint ++;
		}

		// Total elapsed seconds, for example 1 min and 12.4 s gives 72.4.
		EndScreenController.Instance.ScoreAndStarsCalculation(min*60+sec);
	}
}
