/*
 * Checks the music volume sliders, the scene music players and the fades between the menu and
 * levels. The constructor has every test's Menu scene also build two slider knobs with
 * VolumController. The pointer-enter hook on each knob selects the sound or the music slider, so a
 * host drag across a knob's y moves it. The knob's x along its track maps linearly to the volume,
 * and the volume is read back from the player and both audio sources.
 */
using EngineHost;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    // J18: music and sound volumes, the volume sliders and the music fades.
    public class MusicTests : Game
    {
        // The menu with the options' sliders (tracks x 368..768; sound "Slider01" at y 420, music "Slider02" at y 220): pointer enter calls SoundEnter/MusicEnter.
        private static void MenuWithOptions()
        {
            Menu.Build();
            GameObject canvas = StartScene.Canvas("OptionsCanvas", 5);
            for (int i = 0; i < 2; i++)
            {
                // Knob i = 0 is Slider01 and i = 1 is Slider02, 200 units lower; each has Start
                // and Finish points 200 units to the left and right of it.
                var knob = ShopDialog.Node(canvas, "Slider0" + (i + 1), new Vector2(0, 100 - 200 * i), new Vector2(40, 60));
                knob.AddComponent<Image>();
                var slider = knob.AddComponent<VolumController>();
                slider.startPoint = ShopDialog.Node(canvas, "Start", new Vector2(-200, 100 - 200 * i), Vector2.zero);
                slider.finishPoint = ShopDialog.Node(canvas, "Finish", new Vector2(200, 100 - 200 * i), Vector2.zero);
                KeyLevels.On(knob, EventTriggerType.PointerEnter, _ => { if (slider.name == "Slider01") slider.SoundEnter(); else slider.MusicEnter(); });
            }
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so this registration runs before every
        /// test's Boot.
        /// </summary>
        public MusicTests() => Host.OnScene("Menu", MenuWithOptions);

        [Fact]
        public void DraggingTheMusicSliderSetsTheMusicVolumeSnappedNearTheEnds()
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.2f);
            AppController app = Boot();
            Host.LoadScene(1);
            Host.Run(2f);
            VolumController music = GameObject.Find("Slider02").GetComponent<VolumController>();
            // A saved volume of 0.2 places the knob at 368 + 0.2 × 400 = 448.
            Assert.Equal(448f, music.transform.position.x, 1);

            Host.Drag(new Vector2(448, 220), new Vector2(568, 220));
            Assert.Equal(568f, music.transform.position.x, 1);
            // The knob now sits at 568, which gives (568 − 368) / 400 = 0.5; the menu and level
            // music sources follow the same value.
            Assert.Equal(0.5f, app.nortevikPlayer.MusicVolume, 2);
            Assert.Equal(0.5f, app.AudioManager.MenuSource.volume, 2);
            Assert.Equal(0.5f, app.AudioManager.BackgroundSource.volume, 2);
            Assert.Equal(0.5f, app.nortevikPlayer.SoundVolume);

            Host.Drag(new Vector2(568, 220), new Vector2(785, 220)); // past the end: the knob stops there, the volume snaps to 1
            Assert.Equal(768f, music.transform.position.x, 1);
            Assert.Equal(1f, app.AudioManager.BackgroundSource.volume);
            Host.Drag(new Vector2(768, 220), new Vector2(400, 220));
            // The drop at 400 would give (400 − 368) / 400 = 0.08, which snaps to 0 because it is
            // near the start of the track.
            Assert.Equal(0f, app.nortevikPlayer.MusicVolume);
        }

        [Fact]
        public void ASceneSoundManagerPlaysItsMusicAtTheSavedVolumeInEachLoadOfItsScene()
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.3f);
            Boot();
            Host.OnScene("basement", () =>
            {
                var go = new GameObject("Sound");
                go.AddComponent<AudioSource>();
                go.AddComponent<SoundManager>().background = new AudioClip();
            });
            // Both loads are checked, so the scene's new SoundManager takes over Instance each
            // time and restarts at the saved 0.3.
            for (int load = 0; load < 2; load++)
            {
                Host.LoadScene("basement");
                Host.Frame(2);
                AudioSource source = GameObject.Find("Sound").GetComponent<AudioSource>();
                Assert.Same(source.GetComponent<SoundManager>(), SoundManager.Instance);
                Assert.True(source.isPlaying);
                Assert.Equal(0.3f, source.volume);
            }
        }

        [Fact]
        public void MusicFadesFromTheMenuIntoALevelAndBack()
        {
            Host.OnScene(StartScene.Name, () =>
            {
                StartScene.Build();
                // Each audio source gets a clip so that it can actually play.
                foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) source.clip = new AudioClip();
            });
            AppController app = Boot();
            AudioSource menu = app.AudioManager.MenuSource, level = app.AudioManager.BackgroundSource;
            Host.LoadScene(1);
            Host.Run(2f);
            Assert.True(menu.isPlaying);
            Assert.Equal(0.5f, menu.volume, 2);

            app.MoveToLevel(2);
            // Four seconds cover the scene change and the crossfade: the menu music stops and the
            // level music reaches 0.5.
            Host.Run(4f);
            Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.False(menu.isPlaying);
            Assert.True(level.isPlaying);
            Assert.Equal(0.5f, level.volume, 2);

            app.MoveToLevel(1);
            Host.Run(4.5f);
            Assert.False(level.isPlaying);
            Assert.True(menu.isPlaying);
            Assert.Equal(0.5f, menu.volume, 2);
        }
    }
}
