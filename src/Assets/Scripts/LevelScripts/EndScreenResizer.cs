/*
 * Keeps inspector references to the end-screen parts and calls ResizeDialog once in Awake, which
 * runs before any Start; ResizeDialog has an empty body.
 */
using UnityEngine;

public class EndScreenResizer : MonoBehaviour
{

    public GameObject Panel;
    public GameObject InterfaceGO;
    public GameObject Stars;
    public GameObject Score;
    public GameObject ScoreMessage;
    public GameObject Leaderboard;
    public GameObject ButtonReplay;
    public GameObject ButtonNext;
    public GameObject ButtonMenu;

    // Use this for initialization
    void Awake()
    {
        ResizeDialog();
    }

    void ResizeDialog()
    {
    }

}
