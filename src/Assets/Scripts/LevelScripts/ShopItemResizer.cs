/*
 * Fills one shop row with its id, localized texts and an icon loaded from Resources under
 * "Images/IAPIcons/" plus imageName. It then shows either the purchased mark or the price.
 */
using UnityEngine;
using UnityEngine.UI;
using timetrap.domain;

public class ShopItemResizer : MonoBehaviour {
    
    public GameObject Background;
    public GameObject IconImage;
    public GameObject Name;
    public GameObject Description;
    public GameObject Price;
    public GameObject PurchasedMark;

    /// <summary>
    /// Stays empty until SetupShopItem runs; the log in SetIsPurchased prints it.
    /// </summary>
    public string ItemID = string.Empty;
    public bool IsPurchased = false;
    public bool IsHighlited = false;

    public void SetupShopItem(bool isPurchased, string itemID, string nameStr, string descriptionStr, string priceStr, string imageName)
    {
        ItemID = itemID;

		Price.GetComponent<Text>().text= priceStr;
		Name.GetComponent<Text>().text= nameStr;
		Description.GetComponent<Text>().text= descriptionStr;

        // Resources.Load returns null when nothing is found at the path, and "as Sprite" also
        // gives null for an asset of another type; the image then gets a null sprite.
        Sprite icon = Resources.Load("Images/IAPIcons/" + imageName, typeof(Sprite)) as Sprite;

        IconImage.GetComponent<Image>().sprite = icon;
        IconImage.GetComponent<Image>().preserveAspect = true;

        if (isPurchased)
            Debug.LogWarning("TIMETRAP : IAP has been added as checked: " + itemID);

        SetIsPurchased(isPurchased);
    }

    /// <summary>
    /// Can be called alone later to flip the state. The purchased mark and the price are always
    /// shown mutually exclusively.
    /// </summary>
    public void SetIsPurchased(bool isPurchased)
    {
        if(isPurchased)
            Debug.LogWarning("TIMETRP : IAP is marking as checked: "+ItemID);

        IsPurchased = isPurchased;
        PurchasedMark.SetActive(IsPurchased);
        Price.SetActive(!IsPurchased);
    }
}
