using System.Linq;
using EngineHost;
using TimeTrap.Example;
using TimeTrap.Tests.Scenes;
using timetrap.domain;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    // J13: the shop and purchases.
    public class ShopTests : Game
    {
        private static ShopResiser OpenShopInLevel(int buildIndex)
        {
            LevelGui.Register(buildIndex);
            Host.LoadScene(buildIndex);
            Host.Frame();
            ShopResiser shop = GameButtonsPanel.Instance.ShopGO.GetComponent<ShopResiser>();
            shop.OpenShopDialog();
            Host.Frame();
            return shop;
        }

        private static ShopItemResizer Row(ShopResiser shop, int i) => shop.shopItemsList[i].GetComponent<ShopItemResizer>();
        private static string Text(GameObject go) => go.GetComponent<Text>().text;

        [Fact]
        public void UnpaidBuyGrantsNothingAndApprovedBuysEnableTheirFeatures()
        {
            StandInStore.SetMetadata(NortevikPurchasing.IapId_PreviewHintPack, "Preview Hints Pack (Time Trap)", "10 x Preview Hints", "$1.99", 1.99m);
            AppController app = Boot();
            ShopResiser shop = OpenShopInLevel(2);

            Assert.Equal(app.nortevikPurchasing.configuredIaps.Select(p => p.ProductId), shop.shopItemsList.Select(r => r.GetComponent<ShopItemResizer>().ItemID));
            ShopItemResizer pack = Row(shop, 3);
            Assert.Equal(NortevikPurchasing.IapId_PreviewHintPack, pack.ItemID);
            Assert.Equal(new[] { "Preview Hints Pack", "10 x Preview Hints", "$1.99" }, new[] { Text(pack.Name), Text(pack.Description), Text(pack.Price) });
            Assert.Equal("PreviewHintPack", pack.IconImage.GetComponent<Image>().sprite.name);
            Assert.All(shop.shopItemsList, r => Assert.False(r.GetComponent<ShopItemResizer>().PurchasedMark.activeSelf));

            Host.Tap(568, ShopDialog.RowY(3));
            Assert.All(shop.shopItemsList, r => Assert.False(r.GetComponent<Button>().interactable));
            Assert.True(shop.ActivityIndicator.activeSelf);
            Host.Frame();
            Assert.All(shop.shopItemsList, r => Assert.True(r.GetComponent<Button>().interactable));
            Assert.False(shop.ActivityIndicator.activeSelf);
            Assert.Equal(3, app.nortevikPlayer.FeaturePreviewHint);

            StandInStore.ApproveNextPurchase();
            Host.Tap(568, ShopDialog.RowY(3));
            Host.Frame();
            Assert.Equal(13, app.nortevikPlayer.FeaturePreviewHint);
            Assert.False(pack.IsPurchased); // a consumable pack stays on sale
            Assert.True(pack.GetComponent<Button>().interactable);

            ShopItemResizer fastHint = Row(shop, 1);
            StandInStore.ApproveNextPurchase();
            Host.Tap(568, ShopDialog.RowY(1));
            Host.Frame();
            Assert.True(app.nortevikPlayer.FeatureFastHint);
            Assert.True(fastHint.PurchasedMark.activeSelf);
            Assert.False(fastHint.Price.activeSelf);
            Assert.False(app.nortevikPlayer.FeatureSkip);
        }

        private static UnlockFullStoryManager UnlockDialog()
        {
            var dialog = new GameObject("UnlockFullStory");
            dialog.AddComponent<Image>();
            var manager = dialog.AddComponent<UnlockFullStoryManager>();
            manager.titleText = StartScene.Child<Text>(dialog, "Title").gameObject;
            manager.description1Text = StartScene.Child<Text>(dialog, "Description1").gameObject;
            manager.description2Text = StartScene.Child<Text>(dialog, "Description2").gameObject;
            manager.description3Text = StartScene.Child<Text>(dialog, "Description3").gameObject;
            manager.description4Text = StartScene.Child<Text>(dialog, "Description4").gameObject;
            manager.getItButton = ShopDialog.Button(dialog, "GetIt", Vector2.zero, manager.GetItButton);
            StartScene.Child<Text>(manager.getItButton, "Text");
            return manager;
        }

        /// <summary>Boots, plays level 9 and moves on with ads: the upsell dialog stops the move to level 10.</summary>
        private static UnlockFullStoryManager UnlockDialogBeforeLevel10(AppController app)
        {
            app.openAllDialogPrefab = Host.Prefab(() => UnlockDialog().gameObject);
            OpenShopInLevel(9).gameObject.SetActive(false);
            app.MoveToLevel(10, true);
            Host.Frame();
            return Object.FindObjectOfType<UnlockFullStoryManager>();
        }

        [Fact]
        public void UnlockFullStoryShowsItsPriceAndItsApprovedBuyUnlocksAndMovesOn()
        {
            StandInStore.SetMetadata(NortevikPurchasing.IapId_UnlockNoAds, "Unlock Full Story", null, "$4.99", 4.99m);
            AppController app = Boot();
            UnlockFullStoryManager dialog = UnlockDialogBeforeLevel10(app);
            Assert.Equal("Unlock Full Story", Text(dialog.titleText));
            Assert.Equal("$4.99", dialog.getItButton.GetComponentInChildren<Text>().text);
            Assert.Equal("And no ads anymore!", app.nortevikPurchasing.productById(NortevikPurchasing.IapId_UnlockNoAds).Description);

            dialog.GetItButton();
            Host.Run(1f);
            Assert.Equal(9, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.False(app.nortevikPlayer.FeatureUnlockNoAds);

            StandInStore.ApproveNextPurchase();
            dialog.GetItButton();
            Host.Run(1f);
            Assert.Equal(10, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.True(app.nortevikPlayer.FeatureUnlockNoAds && app.nortevikPlayer.FeatureNoAds);
            Assert.Equal(UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings, app.MaxPlayedLevel);
            Assert.True(app.nortevikPurchasing.productById(NortevikPurchasing.IapId_UnlockNoAds).Owned);
        }

        [Fact]
        public void OfflineBuysAlertCloseFadesTheShopOutAndContinueLoadsTheWaitingLevel()
        {
            AppController app = Boot();
            UnlockFullStoryManager dialog = UnlockDialogBeforeLevel10(app);
            ShopResiser shop = GameButtonsPanel.Instance.ShopGO.GetComponent<ShopResiser>();
            shop.OpenShopDialog();
            Host.Online = false;

            Host.Tap(568, ShopDialog.RowY(0));
            dialog.GetItButton();
            shop.ButtonRestorePressed();
            var alerts = Object.FindObjectsOfType<DialogPanelManager>();
            Assert.Equal(3, alerts.Length);
            Assert.All(alerts, a => Assert.Equal("No internet connection!", Text(a.infoText)));
            Assert.All(shop.shopItemsList, r => Assert.True(r.GetComponent<Button>().interactable));

            Host.Tap(1018, 600);
            Host.Run(0.5f);
            Assert.Equal(0f, shop.GetComponent<CanvasGroup>().alpha);
            Host.Run(0.5f);
            Assert.False(shop.gameObject.activeSelf);

            var popup = StartScene.Child<PopupMoreBuy>(GameObject.Find("DialogCanvas"), "MoreBuy");
            popup._prefab = Host.Prefab(() => ShopDialog.Build(null, "ShopPrefab").gameObject);
            popup.OnButtonClickGetNow();
            Assert.False(popup.gameObject.activeSelf);
            Assert.True(GameObject.Find("DialogCanvas/ShopPrefab(Clone)").activeSelf);

            dialog.CountinueButton();
            Host.Run(0.5f);
            Assert.Equal(10, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.False(app.nortevikPlayer.FeatureUnlockNoAds);
        }
    }
}
