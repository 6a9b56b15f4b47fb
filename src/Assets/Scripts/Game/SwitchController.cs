/*
 * Runs a switch puzzle with an mm:ss timer that counts from scene start. Each press of the switch
 * checks whether three keys sit in the required places. A correct press stops the timer, stores
 * the elapsed seconds, lights the green LEDs and opens the win dialog two seconds later; a wrong
 * press lights the red LEDs for two seconds. checkPress blocks further presses until one of these
 * delayed calls clears it.
 */
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;

public class SwitchController : MonoBehaviour
{
	#region Variables
	public static SwitchController Instance;
	public Text findText;
    public Text time;
    public GameObject dialogWin;
    public GameObject redLeds;
    public GameObject greenLeds;

    private bool checkPress;
    private float sec;
    private int min;
    private int timeGame;
    private bool endgame;
    #endregion

    #region Unity lifecycle
    private void Awake()
    {
		Instance = this;
	}

	private void Start()
	{
		string taskPanelText = LocalizationManager.Instance.str;
		if (taskPanelText.Equals(string.Empty))
		{
			NortevikUtils.NortevikDebugError("TIMETRAP GameLogicFind: taskPanelText is empty");
		}
		findText.GetComponent<TextPanelWorker>().DisplayText(true, taskPanelText);
    }

    private void Update()
    {
        if(!endgame)
        {
            sec += Time.deltaTime;
            if(sec >= 60f)
            {
                sec = 0f;
                min++;
            }
            time.text = min.ToString("00") + ":" + Mathf.FloorToInt(sec).ToString("00");
        }
    }
    #endregion

    public void PushSwitch()
    {
        if(!checkPress)
        {
            checkPress = true;
            GetComponent<Animator>().SetTrigger("Play");
            TransformKeys key1 = GameObject.Find("Key1").GetComponent<TransformKeys>();
            TransformKeys key2 = GameObject.Find("Key2").GetComponent<TransformKeys>();
            TransformKeys key3 = GameObject.Find("Key3").GetComponent<TransformKeys>();
            GameObject pos3 = GameObject.Find("pos3");
            GameObject pos1 = GameObject.Find("pos1");
            GameObject pos2 = GameObject.Find("pos2");

            // Key1 must sit on pos3, Key3 on pos2 and Key2 on pos1; any other layout, or a key
            // object without TransformKeys, counts as a failure.
            if (key1 != null && key1.myCurrentPlace == pos3 && key3 != null
                && key3.myCurrentPlace == pos2 && key2 != null && key2.myCurrentPlace == pos1)
            {
                endgame = true;
                // Whole elapsed seconds, e.g. 1 min 12.6 s gives 72; this value goes to the end
                // screen.
                timeGame = min * 60 + (int)sec;
                greenLeds.SetActive(true);
                findText.text = LanguageController.Instance.GetString("Well done!");
                // Invoke finds the method by its string name, so renaming OpenDialogWin or
                // OffRedLeds would stop these delayed calls.
                Invoke("OpenDialogWin", 2f);
            }
            else
            {
                redLeds.SetActive(true);
                Invoke("OffRedLeds", 2f);
            }
        }
    }

    private void OpenDialogWin()
    {
        NortevikUtils.NortevikDebugOut("TIMETRAP - SwitchController - OpenDialogWin");
        AppController.Instance.PlayedLevelsRateCount++;
        AppController.Instance.CheckRateDialog();
        // Achievement counters grow only when GameLogicFind or GameButtonsPanel exists and
        // recorded no black screens or hints for this level.
        if (null != GameLogicFind.Instance && GameLogicFind.Instance.countBlackScreen == 0)
        {
            AppController.Instance.AchivLevelsWithoutBlackScreen++;
        }
        if (null != GameButtonsPanel.Instance && GameButtonsPanel.Instance.countHint == 0)
        {
            AppController.Instance.AchivLevelsWithoutHint++;
        }
        dialogWin.SetActive(true);
        EndScreenController.Instance.score = timeGame;
        EndScreenController.Instance.ScoreAndStarsCalculation(timeGame);
        checkPress = false;
    }

    private void OffRedLeds()
    {
        redLeds.SetActive(false);
        checkPress = false;
    }
}
