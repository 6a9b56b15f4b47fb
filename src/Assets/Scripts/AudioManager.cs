/*
 * Keeps the music and sound-effect AudioSources at the volumes stored on
 * AppController.Instance.nortevikPlayer and plays individual effects, skipping any source left
 * unassigned. Awake silences the background and menu sources. Start copies the stored volumes in,
 * then fades the menu music up from zero over two seconds. Fades run as coroutines on this
 * component, so fadeOut and OnApplicationQuit, which stop all coroutines, also end any fade in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using timetrap.domain;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private float musicVolume;
    private float soundVolume;

    public AudioSource BackgroundSource;
    public AudioSource MenuSource;
    public AudioSource MenuButonSource;
    public AudioSource HintSource;
    public AudioSource PenaltySource;
    public AudioSource FoundSource;
    public AudioSource ClickSource;
    public AudioSource RotateSource;
    public List<AudioSource> SpecificSource;

    private void Awake()
    {
        //Discovered in grouping...needed to prevent card matching and rotating from changing stored sound volume
        BackgroundSource.volume = 0;
        // Zeroing before Start keeps both music sources silent until the fade started in Start
        // raises them.
        MenuSource.volume = 0;
    }

    void Start()
    {
        UpdateVolumes();
        // UpdateVolumes has just set MenuSource to musicVolume; the fade resets it to 0 before
        // ramping.
        StartCoroutine(fade(MenuSource, 0, musicVolume, 2.0f));

    }

    private void OnApplicationQuit()
    {
        NortevikUtils.NortevikDebugOut("***** AudioManager:OnApplicationQuit");
        StopAllCoroutines();
    }

    public void LoadMaxVolume()
    {
        // Only the stored music level is refreshed; no source changes, but the next fadeIn uses it
        // as its target.
        musicVolume = AppController.Instance.nortevikPlayer.MusicVolume;
    }

    public void UpdateVolumes()
    {
        musicVolume = AppController.Instance.nortevikPlayer.MusicVolume;
        soundVolume = AppController.Instance.nortevikPlayer.SoundVolume;

        //Recently added check to discovered null object in grouping
        if (null != BackgroundSource)
        {
            BackgroundSource.volume = musicVolume;
        }
        if (null != MenuSource)
        {
            MenuSource.volume = musicVolume;
        }
        if (null != MenuButonSource)
        {
            MenuButonSource.volume = soundVolume;
        }
        if (null != HintSource)
        {
            HintSource.volume = soundVolume;
        }
        if (null != PenaltySource)
        {
            PenaltySource.volume = soundVolume;
        }
        if (null != FoundSource)
        {
            FoundSource.volume = soundVolume;
        }
        if (null != ClickSource)
        {
            ClickSource.volume = soundVolume;
        }
        if (null != RotateSource)
        {
            RotateSource.volume = soundVolume;
        }

        // Every extra source gets the effect volume.
        if (SpecificSource.Count > 0)
        {
            foreach (AudioSource source in SpecificSource)
            {
                source.volume = soundVolume;
            }
        }

    }

    public void fadeIn(AudioSource source, float time, float delay = 0.0f)
    {
        // Ramps from the source's current volume up to the stored music volume; running fades are
        // not stopped, so two fades on one source can run together.
        StartCoroutine(fade(source, source.volume, musicVolume, time, delay));
    }

    public void fadeOut(AudioSource source, float time, float delay = 0.0f)
    {
        // Stopping every coroutine first ends any fade still running on this or another source; a
        // source already silent or stopped is left as it is.
        StopAllCoroutines();
        if (source.volume != 0 && source.isPlaying)
        {
            StartCoroutine(fade(source, source.volume, 0, time, delay));
        }
    }

    IEnumerator fade(AudioSource source, float fromVolume, float toVolume, float time, float delay = 0.0f)
    {
        if (delay != 0.0f)
        {
            yield return new WaitForSeconds(delay);
        }

        float elapsedTime = 0.0f;

        // The start volume is forced and an idle source is started, so the ramp is heard from its
        // first frame.
        source.volume = fromVolume;

        if (!source.isPlaying)
        {
            source.Play();
        }

        while (elapsedTime < time)
        {
            // Each frame lerps from the current volume, not fromVolume, so most of the change
            // comes early: with time 2 s, at 0.5 s elapsed a quarter of the remaining gap is
            // closed. A time of 0 skips the loop.
            float newVolume = Mathf.Lerp(source.volume, toVolume, elapsedTime / time);
            source.volume = newVolume;
            elapsedTime += Time.deltaTime;

            yield return null;
        }
        // A fade to silence ends by stopping playback.
        if (toVolume == 0)
        {
            source.Stop();
        }
    }

    //play individual sound clips
    public void PlayMenuButton()
    {
        if (null != MenuButonSource)
        {
            MenuButonSource.Play();
        }
    }
    public void PlayHint()
    {
        if (null != HintSource)
        {
            HintSource.Play();
        }
    }
    public void PlayPenalty()
    {
        if (null != PenaltySource)
        {
            PenaltySource.Play();
        }
    }
    public void PlayFound()
    {
        if (null != FoundSource)
        {
            FoundSource.Play();
        }
    }
    public void PlayClick()
    {
        if (null != ClickSource)
        {
            ClickSource.Play();
        }
    }
    public void PlayRotate()
    {
        if (null != RotateSource)
        {
            RotateSource.Play();
        }
    }

    public void PlaySpecificSound(int index)
    {
        // An index past the end of the list is ignored.
        if (SpecificSource.Count > index)
        {
            SpecificSource[index].Play();
        }
    }
}
