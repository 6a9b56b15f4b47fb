/*
 * Shows a modal offer for one of three cases (hint recharge, preview hints used up, time machine
 * not armed). OpenDialog fills the texts through LanguageController, records the matching purchase
 * id, logs an analytics event and blocks clicks through AppController. The button handlers read
 * the currentType and IapItemId that OpenDialog stored, so it must run first. ButtonOkPressed asks
 * the ads manager for a rewarded video of that type. Closing sets the fade script's hide flag,
 * unblocks clicks at once and deactivates the object 0.8 seconds later in a coroutine.
 */
using DG.Tweening;
using Firebase.Analytics;
using System.Collections;
using System.ComponentModel;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogResiser : MonoBehaviour
{

    public GameObject BackgroundImage;
    public GameObject Panel;
    public GameObject Text1;
    public GameObject Text2;
    public GameObject ButtonOk;
    public GameObject ButtonCancel;
    public GameObject instantHintBonusPanelPrefab;
    public GameObject photoHintBonusPanelPrefab;

    /// <summary>
    /// Set only by OpenDialog and passed unchanged to ShowRewardedVideo, so it always names the
    /// last dialog opened.
    /// </summary>
    DialogType currentType;
    /// <summary>
    /// Sent as the "DialogueType" analytics value on open and on OK; it stays null for a type the
    /// switch does not list.
    /// </summary>
    string IapItemId;

    /// <summary>
    /// The Description strings equal the member names, so either form identifies the same case.
    /// </summary>
    public enum DialogType
    {
        [Description("FastHint")]
        FastHint,
        [Description("PreviewHint")]
        PreviewHint,
        [Description("Skip")]
        Skip
    }

    /// <summary>
    /// All three cases use the same localized "string_watch" and "btnLater" button labels and
    /// differ only in the two body texts and the purchase id.
    /// </summary>
    private void SetupDialog(DialogType type)
    {
        Text buttonOkText = ButtonOk.GetComponentInChildren<Text>();
        Text buttonCacelText = ButtonCancel.GetComponentInChildren<Text>();


        // Reset before the switch so an unlisted type cannot keep the id of a previously shown
        // dialog.
        IapItemId = null;
        switch (type)
        {
            case DialogType.FastHint:
                Text1.GetComponent<Text>().text = LanguageController.Instance.GetString("The Hint is recharging; it takes some time");
                Text2.GetComponent<Text>().text = LanguageController.Instance.GetString("Or, view a short video and make hint twice faster for today");
                buttonOkText.text = LanguageController.Instance.GetString("string_watch");
                buttonCacelText.text = LanguageController.Instance.GetString("btnLater");
                IapItemId = NortevikPurchasing.IapId_FastHint;
                break;
            case DialogType.PreviewHint:
                Text1.GetComponent<Text>().text = LanguageController.Instance.GetString("Preview hints are used up");
                Text2.GetComponent<Text>().text = LanguageController.Instance.GetString("Look through a short video and got 3 preview hints for free");
                buttonOkText.text = LanguageController.Instance.GetString("string_watch");
                buttonCacelText.text = LanguageController.Instance.GetString("btnLater");
                IapItemId = NortevikPurchasing.IapId_PreviewHintPack;
                break;
            case DialogType.Skip:
                Text1.GetComponent<Text>().text = LanguageController.Instance.GetString("Time Machine is not armed");
                Text2.GetComponent<Text>().text = LanguageController.Instance.GetString("To activate Time Machine view a short video");
                buttonOkText.text = LanguageController.Instance.GetString("string_watch");
                buttonCacelText.text = LanguageController.Instance.GetString("btnLater");
                IapItemId = NortevikPurchasing.IapId_Skip;
                break;
            default:
                break;
        }

    }

    public void OpenDialog(DialogType type)
    {
        
        gameObject.SetActive(true);
        currentType = type;
        SetupDialog(currentType);

        // Logged after SetupDialog so the DialogueType parameter matches the type just opened, not
        // the previous one.
        FirebaseAnalytics.LogEvent("OpenDialogue", new Parameter[] {
                new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
                new Parameter(FirebaseAnalytics.ParameterLevel, SceneManager.GetActiveScene().buildIndex),
                new Parameter("DialogueType", IapItemId)
            });

        AppController.IgnoreClicking(true);
    }

    public void CloseDialog()
    {
        AppController.Instance.AudioManager.PlayMenuButton();

        // The flag starts the fade; the object stays active until the coroutine below turns it
        // off.
        gameObject.GetComponent<PanelFadeAnimationScript>().hidePanel = true;
        StartCoroutine(CloseDialogAfterAnimation());
        // Clicks are unblocked immediately, while the fade still has 0.8 seconds to run.
        AppController.IgnoreClicking(false);
    }

    IEnumerator CloseDialogAfterAnimation()
    {
        // The delay gives the fade time to play before deactivation; turning the object off also
        // stops this coroutine, so nothing after that point has any effect.
        yield return new WaitForSeconds(0.8f);
        gameObject.SetActive(false);
        yield return null;
    }

    public void ButtonOkPressed()
    {
        AppController.Instance.AudioManager.PlayMenuButton();
        Debug.Log("TIMETRAP DialogResiser : ButtonOkPressed");

        FirebaseAnalytics.LogEvent("ButtonOkPressed", new Parameter[] {
                new Parameter(FirebaseAnalytics.ParameterLevelName, SceneManager.GetActiveScene().name),
                new Parameter(FirebaseAnalytics.ParameterLevel, SceneManager.GetActiveScene().buildIndex),
                new Parameter("DialogueType", IapItemId)
            });

        // A true result closes the dialog; on false an error dialog opens and this dialog stays
        // open, so the player can retry.
        if (AppController.Instance.ADsManager.ShowRewardedVideo(currentType))
        {
            CloseDialog();
        }
        else
        {
            AppController.Instance.DisplayDialog("No Rewarded Video", "Make sure your network connection is active and try again");
        }
    }

    /// <summary>
    /// The cancel and watch-video handlers do the same thing: they close the dialog without logging
    /// anything.
    /// </summary>
    public void ButtonCancelPressed()
    {
        CloseDialog();
    }

    public void ButtonWatchVideoPressed()
    {
        CloseDialog();
    }
}
