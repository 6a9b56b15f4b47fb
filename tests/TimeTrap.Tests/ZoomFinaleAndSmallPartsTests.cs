/*
 * Tests small components, each placed in a scene through Host.Build or Host.OnScene. They cover
 * the wheel zoom clamping of ZoomCanvas, the End_all finale scroll and its return to the menu, the
 * UnityMainThreadDispatcher singleton and its queue, and GenerationItems building objects from a
 * level XML under Host.DataPath. Every test boots the app first, so AppController.Instance is
 * available to the code under test.
 */
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using EngineHost;
using TimeTrap.Example;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class ZoomFinaleAndSmallPartsTests : Game
    {
        [Fact]
        public void WheelZoomStaysBetweenTheMinimumAndTheMaximum()
        {
            Boot();
            // Assigned inside the builder so the assertions can read the scale factor later.
            CanvasScaler scaler = null;
            Host.Build(() =>
            {
                GameObject canvas = StartScene.Canvas("LevelCanvas", 0);
                scaler = canvas.GetComponent<CanvasScaler>();
                canvas.AddComponent<ZoomCanvas>();
                StartScene.Child<ScrollRect>(canvas, "Scroll");
                StartScene.Child<Image>(canvas, "BackgroundArt").rectTransform.sizeDelta = new Vector2(2400, 1152);
            });
            // Two frames let the setup run. One scroll step up and 60 frames should reach MaxZoom,
            // and one step down and 80 frames should reach MinZoom, each within 3 decimal places.
            // The maximum is a constant, while the minimum is read from the GUIParams instance.
            Host.Frame(2);
            Host.Scroll(1f);
            Host.Frame(60);
            Assert.Equal(GUIParameters.MaxZoom, scaler.scaleFactor, 3);
            Host.Scroll(-1f);
            Host.Frame(80);
            Assert.Equal(AppController.Instance.GUIParams.MinZoom, scaler.scaleFactor, 3);
        }

        [Fact]
        public void TheFinaleScrollsItsTextAndReturnsToTheMenu()
        {
            Boot();
            PlayerPrefs.SetInt("isLastDialogShown", 1);
            Text text = null;
            Host.OnScene("END_all", () =>
            {
                GameObject canvas = StartScene.Canvas("Canvas", 0);
                var end = canvas.AddComponent<End_all>();
                // Inspector.Set fills fields by name, so these names must match the component's
                // fields exactly.
                Inspector.Set(end, "_trash1", StartScene.Child<Image>(canvas, "trash1").rectTransform);
                Inspector.Set(end, "_trash2", StartScene.Child<Image>(canvas, "trash2").rectTransform);
                Inspector.Set(end, "_funnel", StartScene.Child<Image>(canvas, "funnel").rectTransform);
                text = StartScene.Child<Text>(canvas, "Descr");
                // The text starts 1200 below the center, which is where the scroll begins.
                text.rectTransform.anchoredPosition = new Vector2(0, -1200);
                Inspector.Set(end, "_descr", text.rectTransform);
            });
            Host.LoadScene("END_all");
            Host.Frame();
            Assert.StartsWith("The time trap is broken", text.text);
            // At 0.25 s per frame, 70 s is 280 frames and the scene is still END_all. By 76 s the
            // menu is active.
            Host.FrameTime = 0.25f;
            Host.Run(70f);
            Assert.Equal("END_all", SceneManager.GetActiveScene().name);
            Host.Run(6f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)] // a scene loaded later holds the dispatcher too: its copy goes, the first one stays
        public void TheDispatcherRunsAQueuedCoroutineOnTheNextUpdate(bool secondInScene)
        {
            Boot();
            UnityMainThreadDispatcher dispatcher = null;
            // The first dispatcher is built in the current scene; in the second case the one added
            // in Menu must not replace it as Instance.
            Host.Build(() => dispatcher = new GameObject("MainThreadExecutor").AddComponent<UnityMainThreadDispatcher>());
            Host.Frame();
            if (secondInScene)
            {
                Host.OnScene("Menu", () => new GameObject("MainThreadExecutor").AddComponent<UnityMainThreadDispatcher>());
                Host.LoadScene("Menu");
                Host.Frame();
                Assert.Same(dispatcher, UnityMainThreadDispatcher.Instance());
            }
            bool ran = false;
            // Enqueue is called from a worker thread and awaited with Wait, yet the coroutine does
            // not run until the next Host.Frame, so ran is still false in between.
            Task.Run(() => UnityMainThreadDispatcher.Instance().Enqueue(Set(() => ran = true))).Wait();
            Assert.False(ran);
            Host.Frame();
            Assert.True(ran);
        }

        /// <summary>
        /// Runs the action on the first MoveNext and then ends, so ran turns true as soon as the
        /// dispatcher starts the coroutine.
        /// </summary>
        private static IEnumerator Set(System.Action action)
        {
            action();
            yield break;
        }

        [Fact]
        public void GenerateMakesOneObjectPerItemOfTheLevelFile()
        {
            // A temporary data folder holds Art/Levels/street.xml with two items, and it is
            // deleted at the end of the test.
            string data = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(data, "Art", "Levels"));
            File.WriteAllText(Path.Combine(data, "Art", "Levels", "street.xml"),
                "<level><item><image path=\"cup.png\"/><rect x=\"10\" y=\"20\"/></item><item><image path=\"key.png\"/><rect x=\"30\" y=\"40\"/></item></level>");
            Host.DataPath = data;
            Boot();
            GenerationItems generator = null;
            Host.Build(() =>
            {
                GameObject canvas = StartScene.Canvas("LevelCanvas", 0);
                generator = canvas.AddComponent<GenerationItems>();
                generator.canvas = canvas;
                generator.nameXML = "street";
                generator.tmp = Host.Prefab(() => new GameObject("Item", typeof(Image)));
            });
            // Names come from the image path without its extension, so cup.png becomes "cup". The
            // rect's y is negated: y = 40 gives a local y of -40.
            generator.GenItms();
            Assert.Equal(new[] { "cup", "key" }, generator.items.ConvertAll(i => i.name));
            Assert.Equal(new Vector3(30, -40, 0), generator.items[1].transform.localPosition);
            Directory.Delete(data, true);
        }
    }
}
