/*
 * Switches the lobby purchase panel between its currency and VIP sub-tabs and opens it at a chosen
 * currency. The Tab_Purchase_Type setter shows one sub-tab through its static Instance, highlights
 * it in Lobby_Tab_Control and refreshes currency data. ShowInAppPurchasePanel records the currency
 * before switching, and OnClickPurchase maps button names to these calls.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Lobby_Tab_Purchase : Lobby_Panel_Parent
{
	private static Lobby_Tab_Purchase instance;
	
	private PanelPurchaseTabType eTabPurchaseType;
	
	private PurchaseMethod selectedCurrencyType;
	

	public static Lobby_Tab_Purchase Instance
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
	}

	public PurchaseMethod Selected_Currency_Type
	{
		get
		{
			return selectedCurrencyType;
		}
		set
		{
			selectedCurrencyType = value;
		}
	}

	public PanelPurchaseTabType Tab_Purchase_Type
	{
		get
		{
			return eTabPurchaseType;
		}

		set
		{
			eTabPurchaseType = value;

			// Each case shows one sub-tab and hides the other, so both Instance references must
			// already be assigned; NONE or any other value is stored but changes nothing.
			switch (eTabPurchaseType) {
			case PanelPurchaseTabType.CURRENCY:
				Lobby_Tab_Purchase_Currency.Instance.gameObject.SetActive (true);
				Lobby_Tab_Purchase_VIP.Instance.gameObject.SetActive (false);
				this.gameObject.GetComponent<Lobby_Tab_Control> ().SelectTab (PanelPurchaseTabType.CURRENCY.ToString ());
				MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance.RefreshUIDataInTabPurchaseCurrency ();
				break;
			case PanelPurchaseTabType.VIP:
				Lobby_Tab_Purchase_Currency.Instance.gameObject.SetActive (false);
				Lobby_Tab_Purchase_VIP.Instance.gameObject.SetActive (true);
				this.gameObject.GetComponent<Lobby_Tab_Control> ().SelectTab (PanelPurchaseTabType.VIP.ToString ());
				break;
			default:
				break;
			}
		}
	}
	
	// 결제 팝업 보여줌
	public void ShowInAppPurchasePanel(PurchaseMethod purchaseMethod)
	{
		// Stored before the tab switch and refresh, since RefeshScrollView_Focus in the currency
		// tab reads it through Selected_Currency_Type to pick its scroll position.
		selectedCurrencyType = purchaseMethod;

		// 로비 탭 화폐 상점 오픈
		if (eTabPurchaseType != PanelPurchaseTabType.CURRENCY) {
			Lobby_Tab_Purchase.Instance.Tab_Purchase_Type = PanelPurchaseTabType.CURRENCY;
		} else {
			// The setter, which holds the refresh, is skipped when the tab is already CURRENCY, so
			// the refresh is called directly here.
			MonoBehaviourInstance<Lobby_UIData_Refresher>.Instance.RefreshUIDataInTabPurchaseCurrency ();
		}
		
		if(! Instance.gameObject.activeSelf)
		{
			MonoBehaviourInstance<LayerControl>.Instance.ShowPanel(Lobby_Tab_Purchase.Instance.gameObject);
		}
	}
	
	private void OnClickPurchase(GameObject _gameObj)
	{
		SoundManager.Instance.PlaySoundFX(SoundFXType.UI_SLIDE);
		switch(StringUtil.GetLastIndexString(_gameObj.name))
		{
		case "Close": MonoBehaviourInstance<LayerControl>.Instance.CloseLastPanel();break;
		// Resets the selection to GOLD, so the currency scroll view goes back to its top target.
		case "CURRENCY": ShowInAppPurchasePanel(PurchaseMethod.GOLD); break; 
		case "VIP":
			if(Tab_Purchase_Type != PanelPurchaseTabType.VIP)
			{
				Tab_Purchase_Type = PanelPurchaseTabType.VIP;
			}
			break;
		default: break; 
		}
	}

	public enum PanelPurchaseTabType
	{
		NONE,
		CURRENCY,
		VIP,
	}
}
