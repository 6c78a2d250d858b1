/*
 * Connects the lobby to Unibill in-app billing. Start registers the billing event handlers and
 * initialises the biller when the inventory resource loads; if it is missing, Start disables its
 * own GameObject instead. Once the biller is ready, the item list is cached for GetItemById. A
 * purchase first fetches a token from the server in MakePayload, then hands it to
 * Unibiller.initiatePurchase. A completed purchase is logged, and its receipt fields are forwarded
 * to Lobby_Product_Manager to request the reward.
 */
using System.Collections;
using System.Security.Cryptography;
using BestHTTP.WebSocket;
using BlackSurvival.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unibill;
using UnityEngine;
using Valvador.Http;

public class Lobby_InAppPurchase : MonoBehaviourInstance<Lobby_InAppPurchase> {
	/// <summary>
	/// Stays null until onBillerReady runs without a critical error, so until then GetItemById
	/// returns null and PurchaseItem(string) returns false.
	/// </summary>
	private PurchasableItem[] items = null;

	private void Start() {
		if (Resources.Load("unibillInventory.json") == null) {
			ArchLogger.Error("You must define your purchasable inventory within the inventory editor!");
			this.gameObject.SetActive(false);
		}
		else {
			Unibiller.onBillerReady = onBillerReady;
			Unibiller.onTransactionsRestored = onTransactionsRestored;
			Unibiller.onPurchaseFailed = onFailed;
			Unibiller.onPurchaseCompleteEvent = onPurchased;
			Unibiller.onPurchaseDeferred = onDeferred;
			Unibiller.Initialise(null);
		}
	}

	private void onBillerReady(UnibillState state) {
		ArchLogger.Log("onBillerReady:" + state);

		// On a critical error items is left null, so every lookup comes back empty.
		if (state != UnibillState.CRITICAL_ERROR) {
			items = Unibiller.AllPurchasableItems;
			ArchLogger.Log($"Available items:{items.Length}");
			foreach (PurchasableItem item in Unibiller.AllPurchasableItems) {
				if (item.AvailableToPurchase) {
					ArchLogger.Log(string.Join(" - ",
						new string[]{
							item.Id,
							item.localizedTitle,
							item.localizedDescription,
							item.isoCurrencySymbol,
							item.priceInLocalCurrency.ToString(),
							item.localizedPriceString
						}
					));
				}
			}
		}
	}

	private void onTransactionsRestored (bool isSuccess) {
		ArchLogger.Log("Transactions restored. callback isSuccess = {0}", isSuccess);
	}

	public void ResotreTransaction() {
		ArchLogger.Log("request ResotreTransaction()");
		Unibiller.restoreTransactions();
	}

    private void onPurchased(PurchaseEvent e) {        
        ArchLogger.Log("Purchase OK: " + e.PurchasedItem.Id);
		ArchLogger.Log("Receipt: " + e.Receipt);
		ArchLogger.Log(string.Format("{0} has now been purchased {1} times.",
			e.PurchasedItem.name,
			Unibiller.GetPurchaseCount(e.PurchasedItem)));
		
		// A null lookup result is only logged; the receipt is still forwarded to the reward
		// request below.
		PurchasableItem purchasableItem = GetItemById(e.PurchasedItem.Id);
		if (purchasableItem != null) {
			Singleton<EventLogger>.inst.LogPurchase(purchasableItem, e.TransactionId);
		}
		else {
			ArchLogger.Error("[Lobby_InAppPurchase.onPurchased] PurchasableItem is null");
		}
		
		#region "Google"
		// GooglePurchase ANDROID
		onPurchasedAndroid(e);

		#endregion
    }

    private void onPurchasedAndroid(PurchaseEvent e) {
        // The receipt is parsed as a JSON object whose json field carries the purchase data; that
        // string is both deserialized and kept verbatim as signedData, alongside signature and
        // developerPayload. Invalid JSON or a missing field throws here, before any reward request
        // is made.
        JObject googlePurchaseJson = JObject.Parse(e.Receipt);
        InAppReceipt inAppReceipt = JsonConvert.DeserializeObject<InAppReceipt>(googlePurchaseJson["json"].ToString());
        inAppReceipt.developerPayload = googlePurchaseJson["developerPayload"].ToString();
        inAppReceipt.signature = googlePurchaseJson["signature"].ToString();
        inAppReceipt.signedData = googlePurchaseJson["json"].ToString();
        inAppReceipt.productId = e.PurchasedItem.Id;

		MonoBehaviourInstance<Lobby_Product_Manager>.Instance.RequestIAPReward_Android(inAppReceipt);
    }

    private void onPurchasedIos(PurchaseEvent e) {
		#region "Ios영수증 (앱스토어 전송'후')"
		InAppReceiptIos inAppReceiptIos = new InAppReceiptIos();
		inAppReceiptIos.productId = e.PurchasedItem.Id;
		inAppReceiptIos.transactionId = e.TransactionId;
		inAppReceiptIos.receiptData = e.Receipt;

		MonoBehaviourInstance<Lobby_Product_Manager>.Instance.RequestIAPReward_Ios(inAppReceiptIos);
		#endregion
    }

	private void MakePurchasePopup(InAppReceipt _Receipt, PurchasableItem _Item) {
		PopUpControl.inst.Alert(
			LocalizationDB.Dynamic("상품 구매 처리중"),
			LocalizationDB.StringFormat(
				"팝업이 사라지지 않으면 스크린샷을 찍어 문의 바랍니다\\n주문번호_{0}",
				_Receipt.orderId
			),
			null
		);
	}

	private void onDeferred(PurchasableItem item) {
		Singleton<EventLogger>.inst.LogPurchaseOnDeferred(item);
		ArchLogger.Log("Purchase deferred blud: " + item.Id);
	}

    private void onFailed (PurchaseFailedEvent e) {
		ArchLogger.Log("[Lobby_InAppPurchase.onFailed]");
		Singleton<EventLogger>.inst.LogPurchaseOnFailed(e);

		ArchLogger.Log("Purchase failed: id = {0}  / reason = {1}", e.PurchasedItem.Id, e.Reason.ToString());
		ArchLogger.Log(e.Reason.ToString());
		// Each failure also asks the store to restore transactions, whose result only reaches
		// onTransactionsRestored as a log line.
		ResotreTransaction();
    }

	public PurchasableItem GetItemById(string _ID) {	
		ArchLogger.Log($"[GetItemById]{_ID}");
		int index = -1;
		if (items == null || items.Length == 0) {
			return null;
		}
		// The loop does not stop at a match, so with duplicate ids the last one wins; for ids [a,
		// b, a] and _ID a, index ends at 2.
		for(int i=0; i < items.Length; i++) {
			if (items[i].Id == _ID) {
				index = i;
			}
		}

		if (index == -1) {
			return null;
		}
		return items[index];
	}

	/// <summary>
	/// The store purchase starts only after the server returns a token, which is passed to
	/// Unibiller as the payload; if the token request fails, nothing reaches the store and only the
	/// failure is logged.
	/// </summary>
	private IEnumerator MakePayload(PurchasableItem _Item) {
		using (HttpRequest req = ProductApi.MakePayload()) {
			yield return StartCoroutine(req);
			ProductApi.PayloadResult result = ApiRequestHandler.Process<ProductApi.PayloadResult>(req);
			if (result != null) {
				ArchLogger.Log($"[MakePayload] Success iapToken: {result.iapToken}");
				Singleton<EventLogger>.inst.LogPurchaseMakeToken(_Item, result.iapToken);
				Unibiller.initiatePurchase(_Item, result.iapToken);
			}
			else {
				ArchLogger.Log($"[MakePayload] Failed");
				Singleton<EventLogger>.inst.LogPurchaseMakeTokenFailed(_Item);
			}
		}
	}

	public bool PurchaseItem(string _ID) {
		return PurchaseItem(GetItemById(_ID));
	}

	/// <summary>
	/// Returns true as soon as the token request starts; the purchase outcome arrives later through
	/// the Unibiller handlers.
	/// </summary>
	public bool PurchaseItem(PurchasableItem _Item) {
		if (_Item == null) {
			ArchLogger.Log("[ITEM NULL]");
			return false;
		}
		ArchLogger.Log($"[PurchaseItem] id: {_Item.Id}, name: {_Item.name}");
		StartCoroutine(MakePayload(_Item));
		return true;
	}
}
