/*
 * Shows a stored star count on three scrolling digit strips for hundreds, tens and units, and
 * shows 999 for anything larger. Start reads "startStarsCount" from PlayerPrefs, and AddNewStars
 * adds one to the count. Both place each strip through SetDigitTo, which jumps straight there,
 * while MoveDigitTo steps a strip over time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarsCounterManager : MonoBehaviour
{
    public GameObject firstDigit;
    public GameObject secondDigit;
    public GameObject thirdDigit;

    public int starsCount;

    // Use this for initialization
    void Start()
    {
        // A missing key reads as 0 and is shown as 000.
        starsCount = PlayerPrefs.GetInt("startStarsCount");

        string count = starsCount.ToString();

        if (starsCount <= 999)
        {
            // Digits are taken from the right of the decimal string. For 47, units is 7, tens is
            // 4, and hundreds is 0 from the else branch.
            StartCoroutine(SetDigitTo(thirdDigit, int.Parse(count[count.Length - 1].ToString())));
            if (count.Length >= 2)
            {
                StartCoroutine(SetDigitTo(secondDigit, int.Parse(count[count.Length - 2].ToString())));
            }
            else
            {
                StartCoroutine(SetDigitTo(secondDigit, 0));
            }
            if (count.Length >= 3)
            {
                StartCoroutine(SetDigitTo(firstDigit, int.Parse(count[count.Length - 3].ToString())));
            }
            else
            {
                StartCoroutine(SetDigitTo(firstDigit, 0));
            }
        }
        else
        {
            StartCoroutine(SetDigitTo(thirdDigit, 9));
            StartCoroutine(SetDigitTo(secondDigit, 9));
            StartCoroutine(SetDigitTo(firstDigit, 9));
        }
    }

    public void AddNewStars()
    {
        starsCount++;

        string count = starsCount.ToString();
        if (starsCount <= 999)
        {
            StartCoroutine(SetDigitTo(thirdDigit, int.Parse(count[count.Length - 1].ToString())));

            // Unlike Start, this leaves any place the new count lacks where it already is.
            if (count.Length >= 2)
            {
                StartCoroutine(SetDigitTo(secondDigit, int.Parse(count[count.Length - 2].ToString())));
            }
            if (count.Length >= 3)
            {
                StartCoroutine(SetDigitTo(firstDigit, int.Parse(count[count.Length - 3].ToString())));
            }
        }
        else
        {
            StartCoroutine(SetDigitTo(thirdDigit, 9));
            StartCoroutine(SetDigitTo(secondDigit, 9));
            StartCoroutine(SetDigitTo(firstDigit, 9));
        }

        // The stored start value is copied from the separate "starsCount" key, not from this
        // field.
        PlayerPrefs.SetInt("startStarsCount", PlayerPrefs.GetInt("starsCount"));
    }

    private IEnumerator SetDigitTo(GameObject digit, int number)
    {
        RectTransform digitTransform = digit.GetComponent<RectTransform>();
        float height = digitTransform.sizeDelta.y;

        // The strip is split into 13 cells, and y lands at the centre of cell number plus one. For
        // example, height 1300 and digit 3 give 50 + 100 + 300 = 450.
        digitTransform.anchoredPosition = new Vector2(digitTransform.anchoredPosition.x, height / 13 / 2 + height / 13 + number * (height / 13));
        yield return null;
    }

    private IEnumerator MoveDigitTo(GameObject digit, int number)
    {
        yield return new WaitForSeconds(0.3f);
        RectTransform digitTransform = digit.GetComponent<RectTransform>();
        float height = digitTransform.sizeDelta.y;

        // The number of moves is the y gap to the target divided by 13. Each pass raises the strip
        // 13 units and then waits 0.5 s, and a gap of zero or less means no movement.
        float step = (digitTransform.anchoredPosition.y - (height / 13 / 2 + height / 13 + number * (height / 13))) / 13;

        for (int i = 0; i < step; i++)
        {
            digitTransform.anchoredPosition = new Vector2(digitTransform.anchoredPosition.x, digitTransform.anchoredPosition.y + 13);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
