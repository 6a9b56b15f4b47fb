/*
 * Raises the error alert through AppController.DisplayDialog, checks its title, text and button
 * label, lets it fade in over half a second, then taps OK and checks it fades out and is destroyed
 * between 0.4 and 0.6 seconds later.
 */
using EngineHost;
using timetrap.domain;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class AlertTests : Game
    {
        [Fact]
        public void AlertShowsItsTextsAndIsGoneHalfASecondAfterOk()
        {
            AppController app = Boot();
            app.DisplayDialog("alert_error", "No internet connection!");
            GameObject dialog = GameObject.Find("DialogCanvas/Dialog");
            Assert.Equal("Error", dialog.transform.Find("Title").GetComponent<Text>().text);
            Assert.Equal("No internet connection!", dialog.transform.Find("Info").GetComponent<Text>().text);
            Assert.Equal("OK", dialog.transform.Find("OK/Text").GetComponent<Text>().text);
            var fade = dialog.GetComponent<CanvasGroup>();
            // Alpha starts at 0 and reaches 1 within 0.5 s.
            Assert.Equal(0f, fade.alpha);
            Host.Run(0.5f);
            Assert.Equal(1f, fade.alpha);

            Host.Tap(568, 320);   // OK, in the middle of the screen
            Host.Run(0.4f);
            Assert.Equal(0f, fade.alpha);
            // Unity's == reports a destroyed object as null, so the dialog still exists at 0.4 s
            // and is gone by 0.6 s.
            Assert.True(dialog != null);
            Host.Run(0.2f);
            Assert.True(dialog == null);
        }
    }
}
