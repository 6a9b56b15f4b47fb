/*
 * Slides a UI element along one direction in an endless loop. Start waits a frame, then sets the
 * target at lenght multiples of the element's own size from its anchored position. DoSlide moves
 * the element there in small timed steps, snaps it back and starts itself again.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SliderController : MonoBehaviour
{
    public float duration;
    public string direction = "right";
    public int lenght;

    //Calculated by direction
    private float width;
    private float height;

    //From direction and length
    private Vector2 toPosition;
    private Vector2 startPosition;

    private RectTransform thisRect;

    void Start()
    {
        thisRect = GetComponent<RectTransform>();

        startPosition = thisRect.anchoredPosition;

        StartCoroutine(StartSlide());
    }

    private void CalculateAspect()
    {
        if (direction == "right")
        {
            width = thisRect.sizeDelta.x;
            height = 0;
        }
        else if (direction == "left")
        {
            width = -thisRect.sizeDelta.x;
            height = 0;
        }
        else if (direction == "up")
        {
            width = 0;
            height = thisRect.sizeDelta.y;
        }
        else if (direction == "down")
        {
            width = 0;
            height = -thisRect.sizeDelta.y;
        }

        // An unrecognized direction leaves width and height at zero, so the target equals the
        // start and the element stays put.
        toPosition = thisRect.anchoredPosition + new Vector2(width, height) * lenght;
    }


    private IEnumerator StartSlide()
    {
        //Wait untill recalculate
        yield return null;

        CalculateAspect();

        Slide();
    }

    private void Slide()
    {
        StartCoroutine(DoSlide());
    }

    private IEnumerator DoSlide()
    {
        //stepsCount need to delete the float part
        int countSteps = Mathf.CeilToInt(duration * lenght * 60f);

        Vector2 difference = new Vector2((toPosition.x - startPosition.x) / countSteps, (toPosition.y - startPosition.y) / countSteps);

        for (int i = 0; i < countSteps; i++)
        {
            thisRect.anchoredPosition += new Vector2(difference.x, difference.y);

            yield return new WaitForSeconds(0.01f);
        }

        //When the object achived end of the screen
        if (lenght == 1)
        {
            lenght = 2;
            startPosition = startPosition - new Vector2(width, height);
        }

        thisRect.anchoredPosition = startPosition;

        Slide();
    }
}
