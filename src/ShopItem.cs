using UnityEngine;

/// <summary>
/// One shop slot: shows the product's name, price and icon on the slot object and keeps what the
/// purchase popup shows.
/// </summary>
public class ShopItem
{
    public ProductConfigData Shop_Item_Product;
    public string Shop_Item_Name;
    public string Shop_Item_PopUp_Desc;

    public ShopItem(Transform slot, ProductConfigData product)
    {
        Shop_Item_Product = product;
        Shop_Item_Name = LocalizationDB.Dynamic(string.Format("Shop/{0}/Name", product.productId));
        Shop_Item_PopUp_Desc = LocalizationDB.Dynamic(string.Format("Shop/{0}/Desc", product.productId));
        slot.FindChild("Label_Name").GetComponent<UILabel>().text = Shop_Item_Name;
        slot.FindChild("Label_Price").GetComponent<UILabel>().text = product.originalPrice.ToString();
        slot.FindChild("Sprite_Icon").GetComponent<UISprite>().spriteName = GetShopItemImgName();
    }

    public string GetShopItemImgName()
    {
        return "Shop_Icon_" + Shop_Item_Product.productId;
    }
}
