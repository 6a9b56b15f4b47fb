/*
 * Drags a volume slider handle between two marker objects and turns the handle's position into a
 * 0–1 volume. The two instances are told apart by object name: "Slider01" controls sound and
 * "Slider02" controls music. Pointer-enter handlers set static flags shared by every instance, and
 * each enter clears the other slider's flag. Update moves a handle only while Fire1 is held and
 * that slider's flag is set. Start places each handle from the stored volume, and every drag
 * stores the new volume and asks the audio manager to apply it.
 */
using UnityEngine;

public class VolumController : MonoBehaviour
{
    public GameObject startPoint;
    public GameObject finishPoint;
    float dist;

    /// <summary>
    /// Static, so both slider instances see the same flags; musicpointer starts as false by
    /// default.
    /// </summary>
    static bool soundpointer = false, musicpointer;
    Vector3 startSlider;
    RectTransform rect;

    // Use this for initialization
    void Start()
    {
        rect = GetComponent <RectTransform>();
        dist = finishPoint.GetComponent<RectTransform>().position.x - startPoint.GetComponent<RectTransform>().position.x;
        if (gameObject.name == "Slider01")
        {
            // The handle's x is the start marker's x plus the track length times the stored
            // volume. For example, markers at 100 and 300 with a volume of 0.5 put the handle at
            // 200.
            startSlider = new Vector3(dist * timetrap.domain.AppController.Instance.nortevikPlayer.SoundVolume + startPoint.GetComponent<RectTransform>().position.x, rect.position.y, rect.position.z);
        }
        else
        {
            startSlider = new Vector3(dist * timetrap.domain.AppController.Instance.nortevikPlayer.MusicVolume + startPoint.GetComponent<RectTransform>().position.x, rect.position.y, rect.position.z);
        }
        rect.position = startSlider;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButton("Fire1"))
        {
            // mousevolum
            if (soundpointer && gameObject.name == "Slider01")
            {
                Vector3 mouseInRectPosition = rect.transform.InverseTransformPoint(Input.mousePosition);
                // The pointer is converted into the handle's local space; leaving the handle's
                // vertical extent ends this drag until the next enter event.
                if (mouseInRectPosition.y < rect.rect.yMin || mouseInRectPosition.y > rect.rect.yMax)
                {
                    soundpointer = false;
                }
                else
                {
                    // Input is accepted up to 20 units beyond either marker, and the handle is
                    // then clamped to the track.
                    if ((Input.mousePosition.x >= startPoint.GetComponent<RectTransform>().position.x - 20) && (Input.mousePosition.x <= finishPoint.GetComponent<RectTransform>().position.x + 20))
                    {
                        //другой вариант вычисления dist из-за неодназначных размеров окон
                        dist = finishPoint.GetComponent<RectTransform>().position.x - startPoint.GetComponent<RectTransform>().position.x;
                        float sliderX = Mathf.Min(Input.mousePosition.x, finishPoint.GetComponent<RectTransform>().position.x);
                        sliderX = Mathf.Max(sliderX, startPoint.GetComponent<RectTransform>().position.x);
                        rect.position = new Vector3(sliderX, rect.position.y, rect.position.z);

                        // The fraction along the track is snapped: below 0.1 becomes 0 and above
                        // 0.95 becomes 1. For example, with markers at 100 and 300, a pointer at
                        // 250 gives 0.75, while a pointer at 110 gives 0.05, which is stored as 0.
                        float volume = (sliderX - startPoint.GetComponent<RectTransform>().position.x) / dist;

                        if (volume < 0.1)
                        {
                            volume = 0f;
                        }
                        else if (volume > 0.95f)
                        {
                            volume = 1f;
                        }
                        timetrap.domain.AppController.Instance.nortevikPlayer.SoundVolume = volume;
                        // The value is stored on the player object before the audio manager is
                        // asked to apply the volumes.
                        timetrap.domain.AppController.Instance.AudioManager.UpdateVolumes();
                    }
                }
            }

            // The same drag logic for the music slider, writing MusicVolume instead.
            if (musicpointer && gameObject.name == "Slider02")
            {

                Vector3 mouseInRectPosition = rect.transform.InverseTransformPoint(Input.mousePosition) ;
                if (mouseInRectPosition.y < rect.rect.yMin || mouseInRectPosition.y > rect.rect.yMax)
                {
                    musicpointer = false;
                }
                else
                {
                    if ((Input.mousePosition.x >= startPoint.GetComponent<RectTransform>().position.x - 20) && (Input.mousePosition.x <= finishPoint.GetComponent<RectTransform>().position.x + 20))
                    {
                        //другой вариант вычисления dist из-за неодназначных размеров окон
                        dist = finishPoint.GetComponent<RectTransform>().position.x - startPoint.GetComponent<RectTransform>().position.x;
                        float sliderX = Mathf.Min(Input.mousePosition.x, finishPoint.GetComponent<RectTransform>().position.x);
                        sliderX = Mathf.Max(sliderX, startPoint.GetComponent<RectTransform>().position.x);
                        rect.position = new Vector3(sliderX, rect.position.y, rect.position.z);
                        float volume = (sliderX - startPoint.GetComponent<RectTransform>().position.x) / dist;

                        if (volume < 0.1)
                        {
                            volume = 0f;
                        }
                        else if (volume > 0.95)
                        {
                            volume = 1f;
                        }
                        timetrap.domain.AppController.Instance.nortevikPlayer.MusicVolume = volume;
                        timetrap.domain.AppController.Instance.AudioManager.UpdateVolumes();
                    }
                }
            }
        }
    }

    //mouse sound
    public void SoundEnter()
    {
        // Entering the sound slider makes it the only slider that follows the pointer.
        soundpointer = true;
        musicpointer = false;
    }
    public void SoundExit()
    {
    }

    //mouse music
    public void MusicEnter()
    {
        musicpointer = true;
        soundpointer = false;
    }
    public void MusicExit()
    {
    }



}
