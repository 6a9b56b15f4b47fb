/*
 * Opens the shop from a popup button: the first click creates the shop prefab beside the popup and
 * caches it, and every click opens its dialog through ShopResiser and hides the popup.
 */
using UnityEngine;

public class PopupMoreBuy : MonoBehaviour
{
    public GameObject _prefab;
    private GameObject shop;
    public void OnButtonClickGetNow()
    {
        if (shop == null)
        {
            shop = Instantiate(_prefab);
            // Sharing the popup's parent puts the shop in the same UI container.
            shop.transform.SetParent(gameObject.transform.parent);
            shop.transform.localScale = Vector3.one;
            shop.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            shop.GetComponent<RectTransform>().sizeDelta = Vector2.one;
        }
        shop.GetComponent<ShopResiser>().OpenShopDialog();
        gameObject.SetActive(false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
