/*
 * Shows the level-end UI when the component starts. It sets Instance and activates button, plus
 * hand when assigned. It shows LocalizationManager's reset text through findText's
 * TextPanelWorker, logging an error but still displaying it when the text is empty. In the END_all
 * scene it also turns messageend into a localized text label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public class TransitionNext : MonoBehaviour
{
    public static TransitionNext Instance;
    public GameObject hand;
    public GameObject button;
    public GameObject findText;
    private float timeHandVisible = 0;
    private float timeHandInVisible = 10;
  
    void Start()
    {
        Instance = this;
        button.SetActive(true);
        if (hand != null)
        {
            hand.SetActive(true);
        }
        string itemStr = LocalizationManager.Instance.ResetValueStr();

        if (itemStr.Equals(string.Empty))
        {
            NortevikUtils.NortevikDebugError("TIMETRAP TransitionNext: taskPanelText is empty");
        }

        findText.GetComponent<TextPanelWorker>().DisplayText(true, itemStr);
        if (SceneManager.GetActiveScene().name=="END_all")
        {
            StartCoroutine(AddEndText());
        }
    }

    IEnumerator AddEndText()
    {
        var messageEnd = GameObject.Find("messageend");
        Destroy(messageEnd.GetComponent<Image>());
        // Image and Text are both UI Graphic components, of which Unity allows only one per
        // object, so this frame wait lets the deferred Destroy finish before Text is added.
        yield return null;
        var messageText = messageEnd.AddComponent<Text>();
        messageText.text = LanguageController.Instance.GetString("messageEND_all");
        messageText.font = Resources.Load<Font>(@"Fonts/NotoSans-Bold");
        messageText.fontSize = 55;
        messageText.alignment = TextAnchor.MiddleCenter;
        messageText.resizeTextForBestFit = true;
        messageText.resizeTextMaxSize = 100;
    }
}
