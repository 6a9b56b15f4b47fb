/*
 * Runs two per-frame countdowns for the difference game. One drains a progress bar and resets the
 * score multiplier when it runs out. The other opens a click window that punishes rapid wrong
 * clicks. Awake stores the component in Instance so other code can reach it. A Fire1 release opens
 * a 2-second window. After that, releases are counted when they land in the play area, not on an
 * active item, and not while ignoreClickCounting is set. A third counted release inside the window
 * costs 2000 points and resets the multiplier.
 */
using UnityEngine;
using UnityEngine.UI;
using timetrap.domain;

public class DifferenceTimer : MonoBehaviour {

    public static DifferenceTimer Instance;
    public float timeScore = 5;
    public float timeClick = 2;
    private Time timerScore;
    private Time timerClick;
    public Text score;
    public Text multi;
    public Image timerProgresbar;
    public float countClick;
    public float timeScoreFull;
    public bool startTimer;
    public bool startClick;
    public int countBlack;
    public int countPress;
    public bool ignoreClickCounting;
    public GameObject black;

    void Awake()
    {        
        Instance = this;
    }




    // Update is called once per frame
    void Update()
    {

        if(startTimer)
        {
            timeScore -= Time.deltaTime;
            // The bar goes from 1 down to 0 as timeScore falls, so timeScoreFull must be nonzero;
            // for example, 2.5 of 5 seconds gives a fill of 0.5.
            timerProgresbar.fillAmount = timeScore / timeScoreFull;
            if(timeScore <= 0)
            {
                multi.text = string.Empty; 
                countClick = 0.8f;
                startTimer = false;
                AppController.Instance.ScoreMultiplierValue = 1;

            }
        }

        if(startClick)
        {
            timeClick -= Time.deltaTime;

            if(Input.GetButtonUp("Fire1"))
            {
                if(GUIHelper.IsPlayArea(Input.mousePosition) && !GUIHelper.IsActiveItem(Input.mousePosition) && !ignoreClickCounting)
                {
                    countPress++;
                    Debug.Log(countPress + " wrong clicks");
                }
                // Example: a window opens at t=0 and counted clicks come at 0.5, 1.0 and 1.5 s, so
                // countPress reaches 3 and the penalty fires. Clicks after 2 s are still counted
                // but no longer trigger it.
                if (timeClick >= 0 && countPress > 2)
                {
                    //we should not drop if score dialog is open
                    EndScreenResizer scoreDialog = UnityEngine.Object.FindObjectOfType<EndScreenResizer>();
                    if (scoreDialog != null && scoreDialog.gameObject.activeSelf)
                    {
                        NortevikUtils.NortevikDebugOut("Skip bonus - score dialog is opened");
                        countPress = 0;
                    }
                    else
                    {
                        // score
                        AppController.Instance.AudioManager.PlayPenalty();
                        AppController.Instance.ScoreValue -= 2000;
                        score.text = "Score: " + AppController.Instance.ScoreValue;
                        countClick = 0.8f;
                        // Setting -100 stops further clicks in this window from reaching the
                        // threshold again until the reset below sets the count back to 0.
                        countPress = -100;
                        multi.text = string.Empty;
                        countBlack++;
                        AppController.Instance.ScoreMultiplierValue = 1;
                    }
                }

                
               
            }
           

            // The window closes once timeClick passes -1, which is three seconds after it opened.
            if( timeClick <= -1 )
            {
                countPress = 0;
                timeClick = 2;


 startClick = false;
            }
        }

        // This check runs after the window block, so the click that opens a window is never itself
        // counted.
        if(Input.GetButtonUp("Fire1") && !startClick)
        {
            timeClick = 2;
            startClick = true;
        }
        
    }
}
