/*
 * Drives the shop through real scene loads: boot, load a level, open the shop held by
 * GameButtonsPanel, tap rows at ShopDialog.RowY points, then check the player's features. A tap
 * made without ApproveNextPurchase beforehand grants nothing, as the unchanged hint count of 3
 * shows. Offline attempts each raise a "No internet connection!" alert. The Close button fades the
 * shop out, and the MoreBuy popup builds its own shop instance from a prefab.
 */
using System.Linq;
using EngineHost;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.SceneManagement.SceneManager;

namespace TimeTrap.Tests
{
    // J13: the shop and purchases.
    public class ShopTests : Game
    {
        /// <summary>
        /// The frame after LoadScene lets the new scene run before GameButtonsPanel.Instance is
        /// read. The frame after OpenShopDialog lets the dialog settle before the tests tap it.
        /// </summary>
        private static ShopResiser OpenShopInLevel(int buildIndex)
        {
            FindLevel.RegisterGui(buildIndex);
            Host.LoadScene(buildIndex);
            Host.Frame();
            ShopResiser shop = GameButtonsPanel.Instance.ShopGO.GetComponent<ShopResiser>();
            shop.OpenShopDialog();
            Host.Frame();
            return shop;
        }

        private static string Text(GameObject go) => go.GetComponent<Text>().text;
        /// <summary>
        /// Distinct collapses every row's interactable flag. { false } means all rows are disabled
        /// and { true } means all are enabled; a mix would give two values.
        /// </summary>
        private static bool[] Enabled(ShopResiser shop) => shop.shopItemsList.Select(r => r.GetComponent<Button>().interactable).Distinct().ToArray();

        [Fact]
        public void UnpaidBuyGrantsNothingAndApprovedBuysEnableTheirFeatures()
        {
            // The row's Name is expected without the title's trailing parenthesized part, while
            // the description and price pass through unchanged.
            StandInStore.SetMetadata(NortevikPurchasing.IapId_PreviewHintPack, "Preview Hints Pack (Time Trap)", "10 x Preview Hints", "$1.99", 1.99m);
            AppController app = Boot();
            ShopResiser shop = OpenShopInLevel(2);
            var rows = shop.shopItemsList.Select(r => r.GetComponent<ShopItemResizer>()).ToArray();
            Assert.Equal(app.nortevikPurchasing.configuredIaps.Select(p => p.ProductId), rows.Select(r => r.ItemID));
            // Indices follow the configured product order checked just above: row 3 is the hint
            // pack and row 1 is the fast hint.
            ShopItemResizer pack = rows[3], fastHint = rows[1];
            Assert.Equal(new[] { "Preview Hints Pack", "10 x Preview Hints", "$1.99" }, new[] { Text(pack.Name), Text(pack.Description), Text(pack.Price) });
            Assert.Equal("PreviewHintPack", pack.IconImage.GetComponent<Image>().sprite.name);
            Assert.DoesNotContain(rows, r => r.PurchasedMark.activeSelf);

            // Unapproved tap: within the same frame every row is disabled and the indicator is on.
            // After one frame, the rows are enabled again, the indicator is off and
            // FeaturePreviewHint is still 3.
            Host.Tap(568, ShopDialog.RowY(3));
            Assert.Equal(new[] { false }, Enabled(shop));
            Assert.True(shop.ActivityIndicator.activeSelf);
            Host.Frame();
            Assert.Equal(new[] { true }, Enabled(shop));
            Assert.False(shop.ActivityIndicator.activeSelf);
            Assert.Equal(3, app.nortevikPlayer.FeaturePreviewHint);

            // An approved pack adds 10 hints: 3 becomes 13. Being consumable, it gets no purchased
            // mark and the rows come back enabled.
            StandInStore.ApproveNextPurchase();
            Host.Tap(568, ShopDialog.RowY(3));
            Host.Frame();
            Assert.Equal(13, app.nortevikPlayer.FeaturePreviewHint);
            Assert.False(pack.IsPurchased); // a consumable pack stays on sale
            Assert.Equal(new[] { true }, Enabled(shop));

            // The fast hint is not consumable, so buying it shows the purchased mark and hides the
            // price.
            StandInStore.ApproveNextPurchase();
            Host.Tap(568, ShopDialog.RowY(1));
            Host.Frame();
            Assert.True(app.nortevikPlayer.FeatureFastHint);
            Assert.True(fastHint.PurchasedMark.activeSelf);
            Assert.False(fastHint.Price.activeSelf);
        }

        // Level 9 (with the shop) moves on with ads: the upsell dialog (UnlockFullStoryManager) stops the move to level 10.
        private static UnlockFullStoryManager UnlockDialogBeforeLevel10(AppController app)
        {
            OpenShopInLevel(9).gameObject.SetActive(false);
            app.MoveToLevel(10, true);
            Host.Frame();
            return Object.FindObjectOfType<UnlockFullStoryManager>();
        }

        [Fact]
        public void UnlockFullStoryShowsItsPriceAndItsApprovedBuyUnlocksAndMovesOn()
        {
            // No description is given here, yet the product's Description is expected to read "And
            // no ads anymore!", so that text does not come from this metadata.
            StandInStore.SetMetadata(NortevikPurchasing.IapId_UnlockNoAds, "Unlock Full Story", null, "$4.99", 4.99m);
            AppController app = Boot();
            UnlockFullStoryManager dialog = UnlockDialogBeforeLevel10(app);
            Assert.Equal("Unlock Full Story", Text(dialog.titleText));
            Assert.Equal("$4.99", dialog.getItButton.GetComponentInChildren<Text>().text);
            Assert.Equal("And no ads anymore!", app.nortevikPurchasing.productById(NortevikPurchasing.IapId_UnlockNoAds).Description);

            // The first press has no approval: after one second the game is still in level 9 and
            // the feature stays off.
            dialog.GetItButton();
            Host.Run(1f);
            Assert.Equal(9, GetActiveScene().buildIndex);
            Assert.False(app.nortevikPlayer.FeatureUnlockNoAds);

            // With approval, the game moves on to level 10, both UnlockNoAds and NoAds are set,
            // and MaxPlayedLevel jumps to the scene count.
            StandInStore.ApproveNextPurchase();
            dialog.GetItButton();
            Host.Run(1f);
            Assert.Equal(10, GetActiveScene().buildIndex);
            Assert.True(app.nortevikPlayer.FeatureUnlockNoAds && app.nortevikPlayer.FeatureNoAds);
            Assert.Equal(sceneCountInBuildSettings, app.MaxPlayedLevel);
        }

        [Fact]
        public void OfflineBuysAlertCloseFadesTheShopOutAndTheMoreBuyPopupShowsAShop()
        {
            UnlockFullStoryManager dialog = UnlockDialogBeforeLevel10(Boot());
            ShopResiser shop = GameButtonsPanel.Instance.ShopGO.GetComponent<ShopResiser>();
            shop.OpenShopDialog();
            // Offline, three actions each raise one alert: tapping row 0, pressing GetIt and
            // pressing Restore. The rows stay enabled because no purchase began.
            Host.Online = false;
            Host.Tap(568, ShopDialog.RowY(0));
            dialog.GetItButton();
            shop.ButtonRestorePressed();
            var alerts = Object.FindObjectsOfType<DialogPanelManager>();
            Assert.Equal(3, alerts.Length);
            Assert.All(alerts, a => Assert.Equal("No internet connection!", Text(a.infoText)));
            Assert.Equal(new[] { true }, Enabled(shop));

            // The tap lands on Close. After one second the CanvasGroup alpha is 0 and the shop is
            // inactive.
            Host.Tap(1018, 600);
            Host.Run(1f);
            Assert.Equal(0f, shop.GetComponent<CanvasGroup>().alpha);
            Assert.False(shop.gameObject.activeSelf);

            var popup = StartScene.Child<PopupMoreBuy>(GameObject.Find("DialogCanvas"), "MoreBuy");
            // The prefab is a ShopDialog built without a parent. OnButtonClickGetNow hides the
            // popup and clones the prefab under DialogCanvas, where Unity names it with "(Clone)".
            popup._prefab = Host.Prefab(() => ShopDialog.Build(null, "ShopPrefab").gameObject);
            popup.OnButtonClickGetNow();
            Assert.False(popup.gameObject.activeSelf);
            var popupShop = GameObject.Find("DialogCanvas/ShopPrefab(Clone)").GetComponent<ShopResiser>();
            Assert.Equal(AppController.Instance.nortevikPurchasing.configuredIaps.Select(p => p.ProductId),
                popupShop.shopItemsList.Select(r => r.GetComponent<ShopItemResizer>().ItemID));
            // The host log is captured to a StringWriter. Back online but with no approval, the
            // row-3 purchase is logged as declined.
            var log = new System.IO.StringWriter();
            Host.Log = log;
            Host.Online = true;
            Host.Tap(568, ShopDialog.RowY(3));
            Host.Frame();
            Assert.Contains("InitiatePurchase(" + NortevikPurchasing.IapId_PreviewHintPack + ") -> declined", log.ToString());
        }
    }
}
