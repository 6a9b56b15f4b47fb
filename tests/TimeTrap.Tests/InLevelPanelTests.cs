/*
 * Checks the in-level button panel. Escape closes one layer at a time; Next, Replay and the menu
 * button move between scenes and log their events in that order; and the panel's size comes from
 * the screen height and density. LoadLevel boots, loads a scene that HintLevel registered
 * beforehand and runs two frames before it returns the panel.
 */
using System.IO;
using EngineHost;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace TimeTrap.Tests
{
    public class InLevelPanelTests : Game
    {
        private static GameButtonsPanel LoadLevel(string scene)
        {
            Boot();
            Host.LoadScene(scene);
            Host.Frame(2);
            return GameButtonsPanel.Instance;
        }

        [Fact]
        public void EscapeClosesTheOpenShopAndTheMenu()
        {
            HintLevel.Register("Catacomb");
            GameButtonsPanel panel = LoadLevel("Catacomb");
            Transform menu = panel.scrollMenu.transform;
            // The pop-up menu rests at startPos and slides to needPos when it opens.
            Assert.True(panel.startPos == menu.position);
            panel.Menu();
            Host.Run(0.5f);
            Assert.True(panel.needPos == menu.position);
            panel.ShopGO.GetComponent<ShopResiser>().OpenShopDialog();
            Assert.True(panel.ShopGO.activeSelf);

            // One Escape closes the shop and also slides the menu back.
            Host.Key(KeyCode.Escape);
            Host.Run(1f);
            Assert.False(panel.ShopGO.activeSelf);
            Assert.True(panel.startPos == menu.position);

            var word = GameObject.Find("TextPanel").GetComponentInChildren<TaskObjectScript>();
            panel.OnButtonClickScope();
            Assert.True(word.HighlightImageScript.enabled);
            // Escape leaves pick mode; once a photo hint is showing, Escape hides it.
            Host.Key(KeyCode.Escape);
            Assert.False(word.HighlightImageScript.enabled);
            panel.OnButtonClickScope();
            word.TaskTextPressed();
            Host.Key(KeyCode.Escape);
            Assert.False(panel.photoHintBG.activeSelf);
        }

        [Fact]
        public void NextReplayAndMenuMoveThroughTheLevels()
        {
            HintLevel.Register("basement");
            HintLevel.Register("stairwell");
            GameButtonsPanel panel = LoadLevel("basement");
            var log = new StringWriter();
            Host.Log = log;

            // Next from basement lands on build index 7.
            panel.Next();
            Host.Run(2f);
            Assert.Equal(7, SceneManager.GetActiveScene().buildIndex);
            panel = GameButtonsPanel.Instance;
            panel.Replay();
            Host.Run(2f);
            Assert.Equal(7, SceneManager.GetActiveScene().buildIndex);
            // Replay reloads the same scene, so the panel is a new instance.
            Assert.NotSame(panel, GameButtonsPanel.Instance);
            GameButtonsPanel.Instance.MenuButtonClickAfterLevelEnd();
            Host.Run(2f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            string events = log.ToString();
            Assert.True(events.IndexOf("LogEvent LoadNextLevel") < events.IndexOf("LogEvent ReplayLevel"));
            Assert.True(events.IndexOf("LogEvent ReplayLevel") < events.IndexOf("LogEvent LoadMenuAfterEndLevel"));
        }

        [Theory]
        [InlineData(1136, 640, 326f, 0.125f)]   // under 3 inches high
        [InlineData(1280, 800, 160f, 0.1025f)]  // 5 inches: between 12.5 % and 8 %
        [InlineData(2048, 1536, 132f, 0.08f)]   // over 7 inches
        public void PanelLaysOutFromTheScreenSizeAndDpi(int width, int height, float dpi, float share)
        {
            Host.SetScreen(width, height, dpi);
            HintLevel.Register("Catacomb");
            GameButtonsPanel panel = LoadLevel("Catacomb");
            var rect = (RectTransform)panel.transform;
            var popup = (RectTransform)panel.scrollMenu.transform;
            // The panel's height is twice the share of screen height; for 1280×800 at 160 dpi that
            // is 800 × 0.1025 × 2 = 164.
            Assert.Equal(height * share * 2, rect.sizeDelta.y, 2);
            // Minimum zoom is 1 minus the share, for example 1 − 0.1025 = 0.8975.
            Assert.Equal(1 - share, AppController.Instance.GUIParams.MinZoom, 4);
            float popupWidth = ((RectTransform)panel.GetComponent<GUIPanelResizer>().LeftPart.transform).sizeDelta.x / 2;
            // The pop-up is half as wide as the left part and keeps a 140:640 width-to-height
            // ratio.
            Assert.True(new Vector2(popupWidth, popupWidth * 640f / 140) == popup.sizeDelta);
            // startPos puts the pop-up one full height below its anchor.
            Assert.True(new Vector3(0, -popup.sizeDelta.y, 0) == panel.startPos);

            // After the screen changes, one frame is enough to lay the panel out again, with the
            // same share.
            Host.SetScreen(width, height / 2, dpi);
            Host.Frame();
            Assert.Equal(height / 2 * share * 2, rect.sizeDelta.y, 2);
        }
    }
}
