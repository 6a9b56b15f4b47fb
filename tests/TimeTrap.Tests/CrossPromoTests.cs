/*
 * Builds the promo dialog, the menu's cover-flow gallery and a start scene with the promo in code,
 * then taps and drags through them in the Host. The tests check which promo picture shows, which
 * store page opens, how the gallery hides and restores the other canvases, how it orders and snaps
 * its covers, and on which sessions the start-screen promo appears. PromoDialog serves both the
 * menu and the start scene, and OpenMenu hooks MenuWithPromo to the Menu scene before it boots and
 * loads scene 1.
 */
using System.IO;
using System.Linq;
using EngineHost;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.SceneManagement.SceneManager;

namespace TimeTrap.Tests
{
    // J19: the promo dialog on the start screen and in the menu, the pre-menu skip and the gallery.
    public class CrossPromoTests : Game
    {
        // The promo dialog (600x400 at the centre), its store button at (568, 170).
        private static CrossPromoManager PromoDialog(GameObject canvas)
        {
            var dialog = ShopDialog.Node(canvas, "CrossPromo", Vector2.zero, new Vector2(600, 400));
            dialog.AddComponent<Image>();
            dialog.AddComponent<CanvasGroup>();
            // The CanvasGroup and fade script let the dialog fade out after a press.
            dialog.AddComponent<PanelFadeAnimationScript>();
            var promo = dialog.AddComponent<CrossPromoManager>();
            promo.promoImage = StartScene.Child<Image>(dialog, "Picture").gameObject;
            // Sprites promo0 to promo4; the tests compare the shown sprite, or its name, against
            // these.
            promo.promoGraphics = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("Images/CrossPromo/promo" + i)).ToArray();
            ShopDialog.Button(dialog, "Get", new Vector2(0, -150), promo.PressPromoButton);
            // Close sits at (250, 150) from the centre, which is (818, 470) on the 1136x640
            // screen.
            ShopDialog.Button(dialog, "Close", new Vector2(250, 150), promo.PressCloseButton);
            return promo;
        }

        // The menu: promo dialog, gallery button at (118, 70), gallery (13 covers 250 wide 50 apart across the middle, Close at (1018, 600)).
        private static void MenuWithPromo()
        {
            Menu.Build();
            GameObject dialogs = GameObject.Find("DialogCanvas"), menu = GameObject.Find("MenuCanvas");
            PromoDialog(dialogs);
            var manager = new GameObject("CrossPromoManager").AddComponent<NewCrossPromoManager>();
            manager.dialogCanvas = dialogs;
            manager.guiCanvas = menu;
            // (-450, -250) from the centre (568, 320) is the (118, 70) tap point.
            ShopDialog.Button(menu, "GalleryButton", new Vector2(-450, -250), manager.PressOpenButton);
            // The gallery fills the screen on its own canvas, so Close at (450, 280) is tapped at
            // (1018, 600).
            GameObject panel = manager.thisPanel = ShopDialog.Node(StartScene.Canvas("GalleryCanvas", 20), "Gallery", Vector2.zero, new Vector2(1136, 640));
            var view = ShopDialog.Node(panel, "SelectLevelScrollView", Vector2.zero, new Vector2(1136, 400));
            view.AddComponent<Image>();
            var flow = view.AddComponent<CoverFlowScroll>();
            var setup = view.AddComponent<SetupGalleryManager>();
            // The ScrollRect content and flow.scrollPanel are the same RectTransform, so a drag
            // moves the panel that CoverFlowScroll reads and snaps.
            view.AddComponent<ScrollRect>().content = flow.scrollPanel = (RectTransform)ShopDialog.Node(view, "Content", Vector2.zero, Vector2.zero).transform;
            flow.center = (RectTransform)ShopDialog.Node(view, "Center", Vector2.zero, Vector2.zero).transform;
            flow.spacingBetweenButtons = 50;
            // Drag begin and end go to the flow, so a release snaps to the nearest cover.
            KeyLevels.On(view, EventTriggerType.BeginDrag, _ => flow.StartDrag());
            KeyLevels.On(view, EventTriggerType.EndDrag, _ => flow.EndDrug());
            for (int i = 0; i < 13; i++)
            {
                // The variable is declared before the call so the lambda captures it and looks up
                // the cover's own place in buttonsArray at tap time, after it has been assigned.
                GameObject cover = null;
                cover = ShopDialog.Button(flow.scrollPanel.gameObject, "Cover" + i, Vector2.zero, () => flow.GoToButton(flow.buttonsArray.IndexOf(cover)));
                ((RectTransform)cover.transform).sizeDelta = new Vector2(250, 250);
                // The covers start inactive and go to SetupGalleryManager in creation order; the
                // gallery test checks the order buttonsArray ends up in.
                cover.SetActive(false);
                setup.galleryGames.Add(cover);
            }
            ShopDialog.Node(panel, "Title", new Vector2(0, 250), Vector2.one).AddComponent<Text>().gameObject.AddComponent<NewCrossPromoTopTextChanger>();
            ShopDialog.Button(panel, "Close", new Vector2(450, 280), manager.PressCloseButton);
            panel.SetActive(false);
        }

        private static void OpenMenu()
        {
            Host.OnScene("Menu", MenuWithPromo);
            Boot();
            Host.LoadScene(1);
            // Three frames let the menu finish starting before any tap.
            Host.Frame(3);
        }

        /// <summary>
        /// The gallery heading, which follows the centred cover.
        /// </summary>
        private static string Title => GameObject.Find("GalleryCanvas/Gallery/Title").GetComponent<Text>().text;

        [Fact]
        public void MenuPromoOpensItsStorePageAndTheGalleryHidesAndRestoresTheCanvases()
        {
            OpenMenu();
            var promo = Object.FindObjectOfType<CrossPromoManager>();
            // The first menu showing uses promoGraphics[1] and records one promo id, followed by a
            // comma, in OpenedPromoIDs.
            Assert.Same(promo.promoGraphics[1], promo.promoImage.GetComponent<Image>().sprite);
            Assert.Equal("com.zenvozo.holmes,", PlayerPrefs.GetString("OpenedPromoIDs"));
            Host.Tap(568, 170);
            Assert.Equal(new[] { "market://details?id=com.zenvozo.holmes" }, Host.OpenedUrls);
            // After 0.6 s the pressed dialog has faded and been deactivated.
            Host.Run(0.6f);
            Assert.False(promo.gameObject.activeSelf);

            Host.Tap(118, 70);
            Host.Run(0.2f);
            Assert.NotNull(GameObject.Find("Gallery"));
            // GameObject.Find returns only active objects, so these nulls mean the gallery
            // deactivated both canvases.
            Assert.Null(GameObject.Find("DialogCanvas"));
            Assert.Null(GameObject.Find("MenuCanvas"));
            Assert.Equal("Vampire Manor", Title);

            // Close restores both canvases at once, without running frames.
            Host.Tap(1018, 600);
            Assert.Null(GameObject.Find("Gallery"));
            Assert.NotNull(GameObject.Find("DialogCanvas"));
            Assert.NotNull(GameObject.Find("MenuCanvas"));
        }

        [Fact]
        public void GalleryFollowsTheTagOrderGoesToATappedCoverAndSnapsToTheNearestTitlingIt()
        {
            OpenMenu();
            Host.Tap(118, 70);
            Host.Run(0.2f);
            var flow = Object.FindObjectOfType<CoverFlowScroll>();
            var games = flow.GetComponent<SetupGalleryManager>().galleryGames;
            // The order follows the tags, not the order the covers were made; each number is a
            // cover's index in galleryGames.
            Assert.Equal(new[] { 12, 11, 10, 3, 7, 4, 1, 9, 8, 5, 6, 2, 0 }, flow.buttonsArray.Select(g => games.IndexOf(g)));

            // Covers are 250 wide and 50 apart, so the next cover is 300 to the right of the
            // centre; going to it moves the content to -300.
            Host.Tap(868, 320);
            Host.Frame(2);
            Assert.Equal(-300f, flow.scrollPanel.anchoredPosition.x, 1);
            Assert.Equal("Doggy Puzzles", Title);

            // A 640 px drag to the left takes the content from -300 to about -940, and the release
            // snaps it to -900, three covers along.
            Host.Drag(new Vector2(1000, 320), new Vector2(360, 320));
            Host.Run(1f);
            Assert.Equal(-900f, flow.scrollPanel.anchoredPosition.x, 1);
            Assert.Equal("Around the World in 80 Days", Title);
        }

        [Fact]
        public void StartScreenPromoShowsOnTheSessionsTheTagsAllowAndATapThenSkipsOn()
        {
            // One prefs file runs through all four sessions, so each boot sees what the previous
            // one saved.
            string prefs = Path.GetTempFileName();
            File.Delete(prefs);
            var shown = new string[4];
            for (int session = 0; session < 4; session++)
            {
                // Each session resets the Host and registers the start scene again, like a fresh
                // app launch.
                Host.Reset();
                Host.PrefsFile = prefs;
                StartScene.Register();
                Host.OnScene(StartScene.Name, () =>
                {
                    StartScene.Build();
                    GameObject camera = GameObject.Find("Main Camera");
                    // PremenuManager is added only when StartScene.Build has not already put one
                    // on the camera.
                    if (camera.GetComponent<PremenuManager>() == null) camera.AddComponent<PremenuManager>();
                    PromoDialog(GameObject.Find("DialogCanvas"));
                });
                Boot();
                var promo = GameObject.Find("DialogCanvas").transform.Find("CrossPromo").GetComponent<CrossPromoManager>();
                // Null when the promo dialog is hidden, otherwise the name of the picture it
                // shows.
                shown[session] = promo.gameObject.activeSelf ? promo.promoImage.GetComponent<Image>().sprite.name : null;
                Host.Tap(100, 600);
                Host.Run(0.5f);
                // A shown promo holds the first tap on scene 0; after closing it, a second tap
                // moves on to scene 2.
                if (shown[session] != null)
                {
                    Assert.Equal(0, GetActiveScene().buildIndex);
                    promo.PressCloseButton();
                    Host.Tap(100, 600);
                    Host.Run(0.5f);
                }
                Assert.Equal(2, GetActiveScene().buildIndex);
                // Saving makes this session's promo state visible to the next boot.
                PlayerPrefs.Save();
            }
            File.Delete(prefs);
            // Only the second and fourth sessions show the promo, with promo1 and then promo3.
            Assert.Equal(new[] { null, "promo1", null, "promo3" }, shown);
        }
    }
}
