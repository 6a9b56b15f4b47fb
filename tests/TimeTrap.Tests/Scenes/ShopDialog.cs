// The shop dialog as the scenes and the shop prefab hold it: ShopResiser with its Close/Restore buttons, activity indicator and ShopItemResizer rows.
using TimeTrap.Example;
using UnityEngine;
using UnityEngine.UI;

namespace TimeTrap.Tests.Scenes
{
    public static class ShopDialog
    {
        public const int Rows = 6;

        /// <summary>Row i sits at screen (568, RowY(i)) when the parent is a screen-sized canvas at the centre.</summary>
        public static float RowY(int i) => 540 - 80 * i;

        /// <summary>The shop, inactive until opened. Close is at screen (1018, 600), Restore at (118, 600).</summary>
        public static ShopResiser Build(Transform parent, string name = "Shop")
        {
            var shop = new GameObject(name);
            shop.transform.SetParent(parent, false);
            ((RectTransform)shop.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            shop.AddComponent<Image>();
            shop.AddComponent<CanvasGroup>();
            shop.AddComponent<PanelFadeAnimationScript>();
            var resiser = shop.AddComponent<ShopResiser>();
            resiser.ButtonClose = Button(shop, "Close", new Vector2(450, 280), resiser.ButtonClosePressed);
            resiser.ButtonRestore = Button(shop, "Restore", new Vector2(-450, 280), resiser.ButtonRestorePressed);
            StartScene.Child<Text>(resiser.ButtonRestore, "Text");
            resiser.ActivityIndicator = StartScene.Child<Image>(shop, "ActivityIndicator").gameObject;
            for (int i = 0; i < Rows; i++)
            {
                var row = Button(shop, "Item" + i, new Vector2(0, RowY(i) - 320), null);
                ((RectTransform)row.transform).sizeDelta = new Vector2(800, 70);
                var item = row.AddComponent<ShopItemResizer>();
                item.Background = StartScene.Child<Image>(row, "Background").gameObject;
                item.IconImage = StartScene.Child<Image>(row, "Icon").gameObject;
                item.Name = StartScene.Child<Text>(row, "Name").gameObject;
                item.Description = StartScene.Child<Text>(row, "Description").gameObject;
                item.Price = StartScene.Child<Text>(row, "Price").gameObject;
                item.PurchasedMark = StartScene.Child<Image>(row, "PurchasedMark").gameObject;
                resiser.shopItemsList.Add(row);
            }
            shop.SetActive(false);
            return resiser;
        }

        public static GameObject Button(GameObject parent, string name, Vector2 at, UnityEngine.Events.UnityAction onClick)
        {
            var button = StartScene.Child<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            ((RectTransform)button.transform).anchoredPosition = at;
            if (onClick != null) button.onClick.AddListener(onClick);
            return button.gameObject;
        }
    }
}
