/*
 * Singleton analytics logger. Every public method forwards an event name and its values to Log,
 * which writes one line through ArchLogger. Several methods log Unibill purchase data, such as
 * item ids, transaction ids and failure reasons.
 */
using BlackSurvival.Model;
using Unibill;

/// <summary>
/// Analytics events; each one is written to the log.
/// </summary>
public class EventLogger : Singleton<EventLogger>
{
    public enum NewUserEventType
    {
        TutorialEnd,
    }

    private void Log(string eventName, params object[] values)
    {
        // Values are joined by " / ", e.g. Log("BattleResume", true, "ok") writes "[Event]
        // BattleResume: True / ok". With no values, the part after the colon is empty.
        ArchLogger.Log("[Event] {0}: {1}", eventName, string.Join(" / ", values));
    }

    public void NewUserEvent(NewUserEventType type)
    {
        // The enum is written by name, e.g. TutorialEnd.
        Log("NewUser", type);
    }

    public void LogAbuse(string path, string scene)
    {
        Log("Abuse", path, scene);
    }

    public void LogInitFailed(string message, string deviceModel, string language)
    {
        Log("InitFailed", message, deviceModel, language);
    }

    public void LogInitSucceed()
    {
        Log("InitSucceed");
    }

    public void LogSelectCDN(string cdn, string language)
    {
        Log("SelectCDN", cdn, language);
    }

    public void LogChangeCDN(string language, string reason)
    {
        Log("ChangeCDN", language, reason);
    }

    public void LogChangedResultCDN(bool success, int retryCount, string reason, string language)
    {
        Log("ChangedResultCDN", success, retryCount, reason, language);
    }

    public void LogAssetBundleDownload(bool success, int count, string reason)
    {
        Log("AssetBundleDownload", success, count, reason);
    }

    public void LogBattleResume(bool success, string message)
    {
        Log("BattleResume", success, message);
    }

    public void LogPurchase(PurchasableItem item, string transactionId)
    {
        // Only the item's id is logged, not the whole item.
        Log("Purchase", item.Id, transactionId);
    }

    public void LogPurchaseOnDeferred(PurchasableItem item)
    {
        Log("PurchaseDeferred", item.Id);
    }

    public void LogPurchaseOnFailed(PurchaseFailedEvent e)
    {
        // Logs the failed item's id and the failure reason.
        Log("PurchaseFailed", e.PurchasedItem.Id, e.Reason);
    }

    public void LogPurchaseMakeToken(PurchasableItem item, string token)
    {
        Log("PurchaseMakeToken", item.Id, token);
    }

    public void LogPurchaseMakeTokenFailed(PurchasableItem item)
    {
        Log("PurchaseMakeTokenFailed", item.Id);
    }

    public void LogPurchaseOnPurchased(InAppReceipt receipt)
    {
        // Logs the receipt's product and order ids.
        Log("PurchaseOnPurchased", receipt.productId, receipt.orderId);
    }

    public void LogPurchaseResult(bool success, string productId, string error)
    {
        Log("PurchaseResult", success, productId, error);
    }
}
