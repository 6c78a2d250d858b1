// Stand-in for Unibill's Unibiller: billing from the "unibillInventory.json" resource; purchases are declined unless a test calls SetPaidForTest(true).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unibill;
using UnityEngine;

public static class Unibiller
{
    public static Action<UnibillState> onBillerReady;
    public static Action<bool> onTransactionsRestored;
    public static Action<PurchaseFailedEvent> onPurchaseFailed;
    public static Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static Action<PurchasableItem> onPurchaseDeferred;

    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();
    static bool answerPaid;

    public static void SetPaidForTest(bool paid)
    {
        answerPaid = paid;
    }

    public static void Initialise(List<PurchasableItem> runtimeProducts = null)
    {
        TextAsset inventory = Resources.Load<TextAsset>("unibillInventory.json");
        if (inventory == null)
        {
            onBillerReady?.Invoke(UnibillState.CRITICAL_ERROR);
            return;
        }
        List<PurchasableItem> items = JObject.Parse(inventory.text)["purchasableItems"].ToObject<List<PurchasableItem>>();
        foreach (PurchasableItem item in items) item.AvailableToPurchase = true;
        AllPurchasableItems = items.ToArray();
        // Reports ready within this call and marks every item available, whereas the real
        // Unibiller reports only after the store answers, which can come later.
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        int count;
        return purchaseCounts.TryGetValue(item.Id, out count) ? count : 0;
    }

    public static void initiatePurchase(PurchasableItem item, string developerPayload = "")
    {
        if (!answerPaid)
        {
            onPurchaseFailed?.Invoke(new PurchaseFailedEvent(item, PurchaseFailureReason.PAYMENT_DECLINED));
            return;
        }
        purchaseCounts[item.Id] = GetPurchaseCount(item) + 1;
        string orderId = "GPA." + Guid.NewGuid().ToString("N");
        string purchase = JsonConvert.SerializeObject(new
        {
            orderId,
            productId = item.Id,
            purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            purchaseState = 0,
            developerPayload,
            purchaseToken = Guid.NewGuid().ToString("N"),
        });
        string receipt = JsonConvert.SerializeObject(new { json = purchase, developerPayload, signature = "" });
        onPurchaseCompleteEvent?.Invoke(new PurchaseEvent(item, receipt, orderId));
    }

    public static void restoreTransactions()
    {
        // Reports success without contacting any store or replaying any purchases.
        onTransactionsRestored?.Invoke(true);
    }
}
