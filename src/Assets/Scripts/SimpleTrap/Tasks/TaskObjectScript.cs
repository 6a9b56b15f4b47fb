/*
 * Drives one entry of the task list. Awake caches its components, UpdateText renders BaseText with
 * the count, and SetHighlighted switches the highlight and clickability together. A click forwards
 * ItemName to GameButtonsPanel.Instance.textItemClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskObjectScript : MonoBehaviour
{
    public string ItemName;
    public GameObject TextObject;
    public GameObject ButtonObject;
    public GameObject HighlightObject;

    [HideInInspector]
    public Text TextScript;
    [HideInInspector]
    public Button ButtonScript;
    [HideInInspector]
    public Image HighlightImageScript;
    [HideInInspector]
    public int Count = 1;
    [HideInInspector]
    public bool IsPicked;
    [HideInInspector]
    public string BaseText;

    bool _isHighlighted;

    // Use this for initialization
    void Awake()
    {
        TextScript = TextObject.GetComponent<Text>();
        ButtonScript = ButtonObject.GetComponent<Button>();
        HighlightImageScript = HighlightObject.GetComponent<Image>();

        // _isHighlighted starts false, so the entry begins unhighlighted and can't be clicked
        // until SetHighlighted(true) is called.
        HighlightImageScript.enabled = _isHighlighted;
        ButtonScript.enabled = true;
        ButtonScript.interactable = false;
    }

    public void UpdateText()
    {
        // A Count of 3 renders as "BaseText x3", while a count of 1 or less shows BaseText alone.
        if (Count > 1)
        {
            TextScript.text = BaseText + " x" + Count;
        }
        else
        {
            TextScript.text = BaseText;
        }
    }

    public void SetHighlighted(bool isHighlighted)
    {
        _isHighlighted = isHighlighted;
        HighlightImageScript.enabled = _isHighlighted;
        ButtonScript.interactable = isHighlighted;
    }

    public void TaskTextPressed()
    {
        Debug.Log("TIMETRAP TaskObjectScript : TaskTextPressed - " + ItemName);
        GameButtonsPanel.Instance.textItemClick(ItemName);
    }
}
