// The shop dialog as the scenes and the shop prefab hold it: ShopResiser with Close/Restore, activity indicator and ShopItemResizer rows.
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    /// <summary>
    /// Every position below is an anchoredPosition measured from the parent's center. The Close and
    /// Restore points in the summary line up when that center sits at screen (568, 320): for Close,
    /// 450 + 568 = 1018 and 280 + 320 = 600.
    /// </summary>
    public static class ShopDialog
    {
        /// <summary>Screen y of row i (x 568) on a screen-sized canvas; Close is at (1018, 600), Restore at (118, 600).</summary>
        public static float RowY(int i) => 540 - 80 * i;

        public static ShopResiser Build(Transform parent, string name = "Shop")
        {
            var shop = new GameObject(name);
            shop.transform.SetParent(parent, false);
            ((RectTransform)shop.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            shop.AddComponent<Image>();
            shop.AddComponent<CanvasGroup>();
            shop.AddComponent<PanelFadeAnimationScript>();
            var resiser = shop.AddComponent<ShopResiser>();
            // Both buttons are wired straight to the resiser's own handlers, so a tap at those
            // screen points runs ButtonClosePressed or ButtonRestorePressed.
            resiser.ButtonClose = Button(shop, "Close", new Vector2(450, 280), resiser.ButtonClosePressed);
            resiser.ButtonRestore = Button(shop, "Restore", new Vector2(-450, 280), resiser.ButtonRestorePressed);
            StartScene.Child<Text>(resiser.ButtonRestore, "Text");
            resiser.ActivityIndicator = StartScene.Child<Image>(shop, "ActivityIndicator").gameObject;
            for (int i = 0; i < 6; i++)
            {
                // Rows get no click listener here. Row i sits at RowY(i) - 320. For row 3 that is
                // 540 - 240 - 320 = -20, so with the center above, a tap at screen y 300 hits it.
                // Rows are 70 high at an 80 pitch, which leaves a 10-unit gap between them.
                var row = Button(shop, "Item" + i, new Vector2(0, RowY(i) - 320), null);
                ((RectTransform)row.transform).sizeDelta = new Vector2(800, 70);
                var item = row.AddComponent<ShopItemResizer>();
                item.Background = StartScene.Child<Image>(row, "Background").gameObject;
                item.IconImage = StartScene.Child<Image>(row, "Icon").gameObject;
                item.Name = StartScene.Child<Text>(row, "Name").gameObject;
                item.Description = StartScene.Child<Text>(row, "Description").gameObject;
                item.Price = StartScene.Child<Text>(row, "Price").gameObject;
                item.PurchasedMark = StartScene.Child<Image>(row, "PurchasedMark").gameObject;
                // List order is row order; the tests match it against the configured product
                // order.
                resiser.shopItemsList.Add(row);
            }
            // The dialog starts inactive. The tests open it with OpenShopDialog before tapping
            // rows.
            shop.SetActive(false);
            return resiser;
        }

        /// <summary>
        /// The added Image gives the button a graphic, which lets taps reach it. A null onClick
        /// leaves the button with no listener, as the item rows have.
        /// </summary>
        public static GameObject Button(GameObject parent, string name, Vector2 at, UnityAction onClick)
        {
            var button = StartScene.Child<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            ((RectTransform)button.transform).anchoredPosition = at;
            if (onClick != null) button.onClick.AddListener(onClick);
            return button.gameObject;
        }

        /// <summary>
        /// Unlike Button, this adds no components, only position and size.
        /// </summary>
        public static GameObject Node(GameObject parent, string name, Vector2 at, Vector2 size)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            ((RectTransform)go.transform).anchoredPosition = at;
            ((RectTransform)go.transform).sizeDelta = size;
            return go;
        }
    }
}
