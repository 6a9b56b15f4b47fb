/*
 * Runs the rate-the-app dialog. OpenRateDialog activates it, fills the localized texts, starts the
 * fade-in and blocks clicks. Rate takes the store URL from TAGsManager, or else builds one from
 * Application.identifier for the current store sub-platform; only when a URL exists does it mark
 * the game as rated, log and open it. Both Rate and CloseDialog end in a coroutine that starts the
 * fade-out, waits 0.5 seconds, then unblocks clicks and deactivates the object.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using DG.Tweening;
using timetrap.domain;
using Firebase.Analytics;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RateResiser : MonoBehaviour
{

    public GameObject Panel;
    public GameObject HeaderText;
    public GameObject TextRate;
    public GameObject ButtonRate;
    public GameObject ButtonRateLater;

    /// <summary>
    /// Binds to a function in Unity's "__Internal" library, meaning native code linked into the
    /// player build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void openWindow(string url);

    public void OpenLinkJSPlugin()
    {
    }

    void SetupDialog()
    {
        Text ratetextText = TextRate.GetComponentInChildren<Text>();
        ratetextText.text = LanguageController.Instance.GetString("RateText");

        Text headerText = HeaderText.GetComponentInChildren<Text>();
        headerText.text = LanguageController.Instance.GetString("DidYouLikeApp");

        Text buttonOKText = ButtonRate.GetComponentInChildren<Text>();
        buttonOKText.text = LanguageController.Instance.GetString("YesRate");

        Text buttonRateLaterText = ButtonRateLater.GetComponentInChildren<Text>();
        buttonRateLaterText.text = LanguageController.Instance.GetString("btnLater");
    }

    public void OpenRateDialog()
    {
        this.gameObject.SetActive(true);
        SetupDialog();
        gameObject.GetComponent<PanelFadeAnimationScript>().openPanel = true;
        AppController.IgnoreClicking(true);
    }

    public void Rate()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        string rateUrl = AppController.Instance.TAGsManager.getTAGsValue(TAGsManager.feature_RateURL);

        // The built-in fallbacks apply only when the TAG value is null. On a sub-platform not
        // listed here the URL stays null, and the error branch below runs.
        if (rateUrl == null)
        {
            if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.GooglePlay))
                rateUrl = "http://play.google.com/store/apps/details?id=" + Application.identifier;
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.Amazon))
                rateUrl = "http://www.amazon.com/gp/mas/dl/android?p=" + Application.identifier;
            else if (AppController.Instance.subPlatform.Equals(AndroidSubPlatform.AmazonUnderground))
                rateUrl = "http://www.amazon.com/gp/mas/dl/android?p=" + Application.identifier;
        }

        if (rateUrl != null)
        {
            // The rated flag is set only when a URL is actually opened.
            AppController.Instance.PlayerRatedGame = 1;

            NortevikUtils.NortevikDebugOut("Open rate url: " + rateUrl);
            FirebaseAnalytics.LogEvent("Rate");
            Application.OpenURL(rateUrl);
        }
        else
        {
            NortevikUtils.NortevikDebugOut("ERROR:: no url to open");
        }

        // The dialog closes whether or not a URL was found.
        StartCoroutine(CloseDialogCoroutine());
    }

    /// <summary>
    /// This is the "later" path; it logs RateLater and leaves PlayerRatedGame unchanged.
    /// </summary>
    public void CloseDialog()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        FirebaseAnalytics.LogEvent("RateLater");
        
        StartCoroutine(CloseDialogCoroutine());
    }

    IEnumerator CloseDialogCoroutine()
    {
        // The hide flag is set before the wait, so clicks stay blocked and the object stays active
        // until the fade has had 0.5 seconds.
        GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        
        yield return new WaitForSeconds(0.5f);
        
        
        AppController.IgnoreClicking(false);
        this.gameObject.SetActive(false);
        yield return null;
    }
}
