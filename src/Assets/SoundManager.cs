/*
 * Keeps one music player. The first instance becomes Instance, and a later one removes only its
 * own component. Start plays the background clip at the saved MusicVolume, and Update reapplies
 * musicVolum every frame so that changes take effect live.
 */
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioClip background;

    public float musicVolum = 1f;
    public float soundVolum = 1f;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        musicVolum = PlayerPrefs.GetFloat("MusicVolume", musicVolum);
        GetComponent<AudioSource>().clip = background;
        GetComponent<AudioSource>().volume = musicVolum;
        GetComponent<AudioSource>().Play();
    }

    // Update is called once per frame
    private void Update()
    {
        GetComponent<AudioSource>().volume = musicVolum;
    }
}
