/// <summary>
/// Plain value holding one item's store item ID, market product ID, default price and a name
/// string, copied on assignment as a struct.
/// </summary>
public struct IAPData {

    public string ItemID;

    public string ProductID;
    public float DefaultPrice;

    public string ImageName;
    
    public IAPData(string itemID, string productID, float defaultPrice, string imageName) {
        this.ItemID = itemID;
        this.ProductID = productID;
        this.DefaultPrice = defaultPrice;
        this.ImageName = imageName;
    }

}
