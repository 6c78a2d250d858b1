/*
 * Builds and runs the currency shop tab, with ten fixed slots: four gold, then six gem, each
 * pairing a scene object with a product record. InitConnectObject must run first to find the slot
 * objects by path. SetProductStruct then wraps each slot in a ShopItem, and
 * RefeshTotalUIDataInThisPanel also scrolls to the gold or gem section. A click on a slot is
 * routed by its product code to a confirmation popup with the price. Confirming starts a purchase
 * that tries the in-app store first and falls back to Lobby_Product_Manager.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Lobby_Tab_Purchase_Currency : MonoBehaviour
{
	/// <summary>
	/// Size of both slot arrays; the index constants below run 0 to 9, gold slots first, then gem.
	/// </summary>
	private const byte MAX_PURCHASE_OBJECT_COUNT = 10;
	private const byte PURCHASE_OBJECT_INDEX_GOLD1 = 0;
	private const byte PURCHASE_OBJECT_INDEX_GOLD2 = 1;
	private const byte PURCHASE_OBJECT_INDEX_GOLD3 = 2;
	private const byte PURCHASE_OBJECT_INDEX_GOLD4 = 3;
	private const byte PURCHASE_OBJECT_INDEX_GEM1 = 4;
	private const byte PURCHASE_OBJECT_INDEX_GEM2 = 5;
	private const byte PURCHASE_OBJECT_INDEX_GEM3 = 6;
	private const byte PURCHASE_OBJECT_INDEX_GEM4 = 7;
	private const byte PURCHASE_OBJECT_INDEX_GEM5 = 8;
	private const byte PURCHASE_OBJECT_INDEX_GEM6 = 9;

	private static Lobby_Tab_Purchase_Currency instance;
	
	private GameObject[] arrPurchaseItemObj;
	private ShopItem[] arrPurchaseItem;
	public UIScrollView scrollViewPurchaseCurrency;
	
	public static Lobby_Tab_Purchase_Currency Instance
	{
		get
		{
			return instance;
		}
		
		set
		{
			instance = value;
		}
	}


	
	public void InitConnectObject()
	{
		scrollViewPurchaseCurrency = this.gameObject.transform.FindChild("Scroll_Purchase_Currency").GetComponent<UIScrollView>();

		// Slot order here must match the index constants, because SetProductStruct and the click
		// handler look slots up by the same indices.
		arrPurchaseItemObj = new GameObject[MAX_PURCHASE_OBJECT_COUNT];
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD1] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Buy_Currency_Gold_1").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD2] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Buy_Currency_Gold_2").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD3] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Buy_Currency_Gold_3").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD4] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Buy_Currency_Gold_4").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM1] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Purchase_InApp_Currency_Gem_1").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM2] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Purchase_InApp_Currency_Gem_2").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM3] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Purchase_InApp_Currency_Gem_3").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM4] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Purchase_InApp_Currency_Gem_4").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM5] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Purchase_InApp_Currency_Gem_5").gameObject;
		arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM6] = this.gameObject.transform.FindChild("Scroll_Purchase_Currency/Obj_Purchase_InApp_Currency_Gem_6").gameObject;
	}
	
	public void RefeshTotalUIDataInThisPanel()
	{
		// Products are rebuilt before scrolling, so the panel holds current product data by the
		// time the focus is set.
		SetProductStruct();
		RefeshScrollView_Focus();
	}

	// Scroll 위치 조정
	private void RefeshScrollView_Focus()
	{
		// The SpringPanel is created on first use and reused on later calls.
		if (! scrollViewPurchaseCurrency.GetComponent<SpringPanel> ()) {
			scrollViewPurchaseCurrency.gameObject.AddComponent<SpringPanel> ();
		}

		if (Lobby_Tab_Purchase.Instance.Selected_Currency_Type == PurchaseMethod.GEM) {
			// GEM targets y 362; GOLD or any other method targets the origin at the top.
			scrollViewPurchaseCurrency.GetComponent<SpringPanel> ().target = new Vector2(0f, 362f); 
		} else {
			scrollViewPurchaseCurrency.GetComponent<SpringPanel> ().target = new Vector2(0f, 0f);
		}

		// SpringPanel drives the movement while enabled, so cycling enabled off and on makes it
		// run again toward the new target.
		scrollViewPurchaseCurrency.GetComponent<SpringPanel> ().enabled = false;
		scrollViewPurchaseCurrency.GetComponent<SpringPanel> ().enabled = true;
	}
	
	public void SetProductStruct()
	{
		if (arrPurchaseItem != null) 
		{
			arrPurchaseItem = null;
		}
		// Rebuilt on each call, pairing each slot's transform with the product whose code matches
		// that slot's case in OnClickPurchaseCurrency; needs arrPurchaseItemObj from
		// InitConnectObject.
		arrPurchaseItem = new ShopItem[MAX_PURCHASE_OBJECT_COUNT];
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GOLD1] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD1].transform, GameDB.product.FindBasicProduct("GDGM001"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GOLD2] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD2].transform, GameDB.product.FindBasicProduct("GDGM002"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GOLD3] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD3].transform, GameDB.product.FindBasicProduct("GDGM003"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GOLD4] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GOLD4].transform, GameDB.product.FindBasicProduct("GDGM004"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GEM1] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM1].transform, GameDB.product.FindBasicProduct("GMIP001"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GEM2] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM2].transform, GameDB.product.FindBasicProduct("GMIP002"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GEM3] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM3].transform, GameDB.product.FindBasicProduct("GMIP003"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GEM4] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM4].transform, GameDB.product.FindBasicProduct("GMIP004"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GEM5] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM5].transform, GameDB.product.FindBasicProduct("GMIP005"));
		arrPurchaseItem[PURCHASE_OBJECT_INDEX_GEM6] = new ShopItem(arrPurchaseItemObj[PURCHASE_OBJECT_INDEX_GEM6].transform, GameDB.product.FindBasicProduct("GMIP006"));
	}
	
	private void OnClickSetItemProductAndShowSelectBuyPopUp(byte _ItemIndex)
	{
		// Indices above GOLD4, the six gem slots 4 to 9, only show a not-ready alert on desktop
		// devices; gold slots 0 to 3 go on to the popup on every device.
		if (_ItemIndex > PURCHASE_OBJECT_INDEX_GOLD4 && SystemInfo.deviceType == DeviceType.Desktop) {
			PopUpControl.inst.AlertNoCallback (LocalizationDB.Dynamic ("준비중입니다."));
			return;
		}
		
		// Reads from arrPurchaseItem, so SetProductStruct must have run before any slot is
		// clicked.
		ProductConfigData product = arrPurchaseItem[_ItemIndex].Shop_Item_Product;

		// The price starts as the raw originalPrice. When the in-app store knows the product,
		// Korean appends "원", so 1200 becomes "1200원", and any other language takes the store's
		// localized price string. Products the store doesn't know keep the bare number.
		string priceWithUnit = product.originalPrice.ToString();
		if (MonoBehaviourInstance<Lobby_InAppPurchase>.Instance.GetItemById (product.productId) != null) {
			if (LocalizationDB.language == SupportLanguage.Korean) {
				priceWithUnit += "원";
			}
			else {
				priceWithUnit = MonoBehaviourInstance<Lobby_InAppPurchase>.Instance.GetItemById (product.productId).localizedPriceString;
			}
		}

		// The popup's confirm callback passes the captured product's id to Purchase, so nothing is
		// bought until the user confirms.
		PopUpControl.inst.PurcharseSpritePopup (LocalizationDB.Dynamic("구매"),
		                                        arrPurchaseItem[_ItemIndex].Shop_Item_Name,
		                                        arrPurchaseItem[_ItemIndex].Shop_Item_PopUp_Desc, 
		                                        priceWithUnit,
		                                        arrPurchaseItem[_ItemIndex].Shop_Item_Product.purchaseMethod,
		                                        arrPurchaseItem[_ItemIndex].GetShopItemImgName(),
		                                        delegate () { 
													Purchase (product.productId);
												} );
	}

	private void Purchase(string productId)
	{
		// The in-app store is tried first; only when its PurchaseItem returns false does the code
		// look the product up again and go through Lobby_Product_Manager.
		if (! MonoBehaviourInstance<Lobby_InAppPurchase>.Instance.PurchaseItem (productId)) {
			ProductConfigData product = GameDB.product.FindBasicProduct (productId);
			if(product == null)
			{
				// A product code missing from GameDB only logs a warning, and the purchase stops
				// here.
				ArchLogger.Warning("Poduct null");
				return;
			}
			
			// In the callback, the main currency display is refreshed and a success alert is
			// shown.
			MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (ProductApi.PurchaseResult result) => 
			{
				// buy success
				MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance.RefreshUIDataInMainCurrency();
				PopUpControl.inst.Alert(LocalizationDB.Dynamic("상품 구매 성공"), LocalizationDB.Dynamic("확인 버튼을 눌러주세요"), null);
			});
		}
	}
	
	private void OnClickPurchaseCurrency(GameObject _gameObj)
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN);
		// The string taken from the button name is compared with product codes, and each code maps
		// to the slot index it was loaded into; names that match no case do nothing.
		switch(StringUtil.GetLastIndexString(_gameObj.name))
		{
		case "Close": MonoBehaviourInstance<LayerControl>.Instance.CloseLastPanel();break;
			
		case "GDGM001": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GOLD1) ; break;
		case "GDGM002": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GOLD2) ; break;
		case "GDGM003": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GOLD3) ; break;
		case "GDGM004": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GOLD4); break;
			
		case "GMIP001": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GEM1) ; break;
		case "GMIP002": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GEM2) ; break;
		case "GMIP003": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GEM3) ; break;
		case "GMIP004": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GEM4) ; break;
		case "GMIP005": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GEM5) ; break;
		case "GMIP006": OnClickSetItemProductAndShowSelectBuyPopUp(PURCHASE_OBJECT_INDEX_GEM6) ; break; 
		default: break; 
		}
	}
}
