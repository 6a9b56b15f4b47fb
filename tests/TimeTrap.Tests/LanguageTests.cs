/*
 * Checks that a German system language makes the game report "de" and swap a logo to its German
 * sprite, while strings looked up by identifier still read English. The View1 builder makes a logo
 * Image with LocalizeImagesScript holding both sprites and a LocalizationManager wired to a
 * message Text. One frame after the load, it reads the results back through LanguageController and
 * LocalizationManager.
 */
using EngineHost;
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class LanguageTests : Game
    {
        [Fact]
        public void GermanSystemPicksTheGermanPictureAndIdentifierKeysReadEnglish()
        {
            // The system language is set before Boot, so the language the game reports afterwards
            // comes from it.
            Host.SystemLanguage = SystemLanguage.German;
            Boot();
            Sprite german = Resources.Load<Sprite>("Images/logo_de"), english = Resources.Load<Sprite>("Images/logo_en");
            Image logo = null;
            Text message = null;
            Host.OnScene("View1", () =>
            {
                GameObject canvas = StartScene.Canvas("Canvas", 0);
                logo = StartScene.Child<Image>(canvas, "Logo");
                // The logo starts on the English sprite, so only the localizer can have put the
                // German one there.
                logo.sprite = english;
                var images = logo.gameObject.AddComponent<LocalizeImagesScript>();
                images.translatedSprite_en = english;
                images.translatedSprite_de = german;
                message = StartScene.Child<Text>(canvas, "Message");
                StartScene.Child<LocalizationManager>(canvas, "Localization").message = message;
            });
            Host.LoadScene("View1");
            // Within one frame of the load the localizers have already applied the language.
            Host.Frame();

            Assert.Equal("de", LanguageController.Instance.GetLanguage());
            Assert.Same(german, logo.sprite);
            // The German system still gets English text for the message and the identifier
            // lookups.
            Assert.Equal("An old door stands among the ruins. What lies beyond it?", message.text);
            Assert.Equal("OK", LanguageController.Instance.GetString("alert_ok"));
            Assert.Equal("Well done!", LocalizationManager.Instance.str);
            Assert.Equal("Come up to the door", LocalizationManager.Instance.ResetValueStr());
        }
    }
}
