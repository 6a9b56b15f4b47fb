using EngineHost;
using TimeTrap.Example;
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
        /// <summary>A volume slider as the options hold it: its track from x 368 to 768 at height y, the knob with
        /// an EventTrigger whose pointer enter calls SoundEnter ("Slider01") or MusicEnter ("Slider02").</summary>
        private static VolumController Slider(GameObject canvas, string name, float y)
        {
            var knob = StartScene.Child<Image>(canvas, name);
            ((RectTransform)knob.transform).sizeDelta = new Vector2(40, 60);
            ((RectTransform)knob.transform).anchoredPosition = new Vector2(0, y - 320);
            var slider = knob.gameObject.AddComponent<VolumController>();
            slider.startPoint = Point(canvas, name + "Start", new Vector2(-200, y - 320));
            slider.finishPoint = Point(canvas, name + "Finish", new Vector2(200, y - 320));
            var enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
            enter.callback.AddListener(_ => { if (name == "Slider01") slider.SoundEnter(); else slider.MusicEnter(); });
            knob.gameObject.AddComponent<EventTrigger>().triggers.Add(enter);
            return slider;
        }

        private static GameObject Point(GameObject canvas, string name, Vector2 at)
        {
            var go = new GameObject(name);
            go.transform.SetParent(canvas.transform, false);
            ((RectTransform)go.transform).anchoredPosition = at;
            return go;
        }

        private static (VolumController sound, VolumController music) Options()
        {
            VolumController sound = null, music = null;
            Host.Build(() =>
            {
                GameObject canvas = StartScene.Canvas("OptionsCanvas", 5);
                sound = Slider(canvas, "Slider01", 420);
                music = Slider(canvas, "Slider02", 220);
            });
            Host.Frame();
            return (sound, music);
        }

        [Fact]
        public void DraggingTheMusicSliderToItsMiddleSetsHalfMusicVolume()
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.2f);
            AppController app = Boot();
            Host.Run(2f);
            var (_, music) = Options();
            Assert.Equal(448f, music.transform.position.x, 1);

            Host.Drag(new Vector2(448, 220), new Vector2(568, 220));
            Assert.Equal(568f, music.transform.position.x, 1);
            Assert.Equal(0.5f, app.nortevikPlayer.MusicVolume, 2);
            Assert.Equal(0.5f, app.AudioManager.MenuSource.volume, 2);
            Assert.Equal(0.5f, app.AudioManager.BackgroundSource.volume, 2);
            Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"), 2);
            Assert.Equal(0.5f, app.nortevikPlayer.SoundVolume, 2);
        }

        [Fact]
        public void SoundSliderSnapsNearItsEndsAndStopsAtTheTrack()
        {
            AppController app = Boot();
            var (sound, _) = Options();
            Host.Drag(new Vector2(568, 420), new Vector2(380, 420));
            Assert.Equal(0f, app.nortevikPlayer.SoundVolume);
            Assert.Equal(0f, app.AudioManager.FoundSource.volume);
            Assert.Equal(380f, sound.transform.position.x, 1);

            Host.Drag(new Vector2(380, 420), new Vector2(785, 420));
            Assert.Equal(1f, app.nortevikPlayer.SoundVolume);
            Assert.Equal(1f, app.AudioManager.MenuButonSource.volume);
            Assert.Equal(768f, sound.transform.position.x, 1);
            Assert.Equal(0.5f, app.nortevikPlayer.MusicVolume);
        }

        [Fact]
        public void MusicFadesFromTheMenuIntoALevelAndBack()
        {
            Host.OnScene(StartScene.Name, () =>
            {
                StartScene.Build();
                foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) source.clip = new AudioClip();
            });
            Host.OnScene("Menu", () => StartScene.Child<SelectLevel>(StartScene.Canvas("MenuCanvas", 0), "lvl1").activityIndicator = new GameObject("ActivityIndicator"));
            AppController app = Boot();
            AudioSource menu = app.AudioManager.MenuSource, level = app.AudioManager.BackgroundSource;
            Host.LoadScene(1);
            Host.Run(2f);
            Assert.True(menu.isPlaying);
            Assert.Equal(0.5f, menu.volume, 2);

            app.MoveToLevel(2);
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
