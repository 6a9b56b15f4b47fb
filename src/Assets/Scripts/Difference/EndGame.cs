/*
 * Waits for the level to be finished, then after a 3-second delay shows the end dialog and updates
 * the achievement, score and rating counters held by AppController. Start turns the trigger off
 * when a repository panel with slots exists. The stop flag makes the trigger fire only once.
 */
using UnityEngine;
using timetrap.domain;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{

    public GameObject dialog;

    private bool stop;

    

    public bool sloted = true;

    void Start()
    {
        if (GameObject.Find("RepositoryPanel") != null && RepositoryCatcher.Instance.slots.Count > 0)
        {
            sloted = false;
        }
    }

    void Update()
    {

        if (GameLogicFind.Instance.isNullItems && !stop && sloted )
        {
            stop = true;
			AppController.IgnoreClicking(true);

            // Invoke finds DialogTrue by its name, so renaming that method silently stops the
            // dialog from appearing.
            Invoke("DialogTrue", 3f);
        }
    }

    public void DialogTrue()
    {
		AppController.IgnoreClicking(true);
        NortevikUtils.NortevikDebugOut("TIMETRAP - EndGame - DialogTrue");
        if (null != GameLogicFind.Instance && GameLogicFind.Instance.countBlackScreen == 0)
        {
            AppController.Instance.AchivLevelsWithoutBlackScreen++;
            
        }
		
		if (null != GameButtonsPanel.Instance && GameButtonsPanel.Instance.countHint == 0)
		{
			AppController.Instance.AchivLevelsWithoutHint++;
		}
        
        dialog.SetActive(true);
        if (null != EndScreenController.Instance)
        {
            EndScreenController.Instance.ScoreAndStarsCalculation(AppController.Instance.ScoreValue);
        }

        AppController.Instance.PlayedLevelsRateCount++;
        AppController.Instance.CheckRateDialog();
		

    }
}
