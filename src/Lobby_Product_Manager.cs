/*
 * Caches the lobby's shop state (new products, promotions, purchase history, owned characters and
 * skins) and refreshes it from the server. Each fetch shows the loading indicator and sends a
 * ProductApi request through RequestDelegate. On success it replaces the matching cached lists,
 * raises its event and then calls the caller's callback; on error it only logs, so neither the
 * event nor the callback fires. PurchaseItem prices against a cached promotion when one exists, so
 * promotions need loading before purchases. The in-app paths send store receipts to the server
 * and, on success, update user data, UI and purchase history depending on the product id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BlackSurvival.Model;

public class Lobby_Product_Manager : MonoBehaviourInstance<Lobby_Product_Manager>
{    
    // ----------------------------------------------------------------
    // Field define
    // ----------------------------------------------------------------

    private List<NewProduct> newProducts;
    /// <summary>
    /// Filled by GetAllProduct or GetPromotions; PurchaseItem, IsExistPromotion and GetSaleProduct
    /// read it, and all of them treat null as "no promotions".
    /// </summary>
    private List<Product> promotions;
    private List<PurchaseHistory> purchaseHistories;
    private List<Character> ownCharacters;
    private List<CharacterSkin> ownCharacterSkins;
    /// <summary>
    /// The last in-app product id handed to RequestIAPResult; it is set before the request
    /// completes, so it reflects the attempt even when the server rejects it.
    /// </summary>
    private string inAppProductId = string.Empty;

    // ----------------------------------------------------------------
    // Event declare
    // ----------------------------------------------------------------

    #region Event declare

    public delegate void UpdateNewProductsHandler();
    /// <summary>
    /// Each event fires only after a successful response and after the cache fields are assigned,
    /// so handlers can read the getters.
    /// </summary>
    public event UpdateNewProductsHandler OnUpdateNewProducts;

    public delegate void UpdatPromotionsHandler();
    public event UpdatPromotionsHandler OnUpdatePromotions;

    public delegate void UpdatePurchaseHistoriesHandler();
    public event UpdatePurchaseHistoriesHandler OnUpdatePurchaseHistories;

    public delegate void UpdateAllProductHandler();
    /// <summary>
    /// GetAllProduct raises only this event, not the three narrower ones, even though it replaces
    /// those lists too; subscribers to a narrow event must also listen here to see that refresh.
    /// </summary>
    public event UpdateAllProductHandler OnUpdateAllProduct;

    #endregion

    // ----------------------------------------------------------------
    // Property
    // ----------------------------------------------------------------

    #region Property define

    public List<NewProduct> GetNewProducts
    {
        // The getters return the cached list itself, not a copy, and return null until the first
        // successful fetch.
        get { return newProducts; }
    }

    public List<Product> GetAllPromotion
    {
        get { return promotions; }
    }

    public List<PurchaseHistory> GetPurchaseHistories
    {
        get { return purchaseHistories; }
    }

    public List<Character> GetOwnCharacters
    {
        get { return ownCharacters; }
    }

    public List<CharacterSkin> GetOwnSkins
    {
        get { return ownCharacterSkins; }
    }

    #endregion

    // ----------------------------------------------------------------
    // Server response
    // ----------------------------------------------------------------
    #region Server Response

    public void GetNewProduct(System.Action<ProductApi.NewProductResult> callback)
    {
        // LoadingOn is paired with LoadingOff as the callback's first step, ahead of the error
        // check, so the indicator clears on failure as well.
        Lobby_Request_Manager.inst.LoadingOn();

        var request = ProductApi.newProducts();

        RequestDelegate.request<ProductApi.NewProductResult>(request, (
            RequestDelegateError err,
            ProductApi.NewProductResult res) =>
        {
            Lobby_Request_Manager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            // Replaces the whole list rather than merging, so entries missing from the response
            // disappear.
            this.newProducts = res.newProduct;

            if (this.OnUpdateNewProducts != null)
                this.OnUpdateNewProducts();

            if (callback != null)
                callback(res);
        });
    }

    public void GetAllProduct(System.Action<ProductApi.ProductAllResult> callback)
    {
        Lobby_Request_Manager.inst.LoadingOn();

        var request = ProductApi.ProductAll();

        RequestDelegate.request<ProductApi.ProductAllResult>(request, (
            RequestDelegateError err,
            ProductApi.ProductAllResult res) =>
        {
            Lobby_Request_Manager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            // Assigns all five caches from one response; a null list in the response overwrites
            // the previous cache with null.
            this.newProducts        = res.newProduct;
            this.promotions         = res.promotionProducts;
            this.purchaseHistories  = res.purchaseHistories;
            this.ownCharacters      = res.ownCharacters;
            this.ownCharacterSkins  = res.ownSkins;

            if (this.OnUpdateAllProduct != null)
                this.OnUpdateAllProduct();

            if (callback != null)
                callback(res);
        });
    }

    public void GetProductHistory(System.Action<ProductApi.PurchaseHistoryResult> callback)
    {
        Lobby_Request_Manager.inst.LoadingOn();

        var request = ProductApi.productsHistory();

        RequestDelegate.request<ProductApi.PurchaseHistoryResult>(request, (
            RequestDelegateError err,
            ProductApi.PurchaseHistoryResult res) =>
        {
            Lobby_Request_Manager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            this.purchaseHistories = res.purchaseHistories;

            if (this.OnUpdatePurchaseHistories != null)
                this.OnUpdatePurchaseHistories();

            if (callback != null)
                callback(res);
        });
    }

    public void GetPromotions(System.Action<ProductApi.PromotionResult> callback)
    {
        Lobby_Request_Manager.inst.LoadingOn();

        var request = ProductApi.PromotionInfo();

        RequestDelegate.request<ProductApi.PromotionResult>(request, (
            RequestDelegateError err,
            ProductApi.PromotionResult res) =>        
        {
            Lobby_Request_Manager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            this.promotions = res.promotionProducts;

            if (this.OnUpdatePromotions != null)
                this.OnUpdatePromotions();

            if (callback != null)
                callback(res);
        });
    }

    public void PurchaseItem(ProductConfigData product, Action<ProductApi.PurchaseResult> callback)
    {
        // When the request manager is not requestable, the method returns silently and the
        // callback never runs.
        if (Lobby_Request_Manager.inst.IsRequestable() == false)
        {
            return;
        }

        if (product == null)
        {
            ArchLogger.Error("[Lobby_Product_Manager.PurchaseItem] productConfigData is null");
            return;
        }

        // The price starts at originalPrice and is replaced by the promotion's salePrice cast to
        // int; with originalPrice 100 and a cached promotion at salePrice 80, the balance check
        // uses 80.
        int need = product.originalPrice;
        Product promotion = null;

        // IsExistPromotion also confirms the entry's promotion is non-null, which the promotion
        // branch below relies on when it reads promotion.promotion.promotionId.
        if (IsExistPromotion(product.productId))
        {
            promotion = GetSaleProduct(product.productId);
            need = (int) promotion.salePrice;
        }

        // 보석 검사
        if (product.purchaseMethod == PurchaseMethod.GEM && Lobby_Data_Checker.Instance.IsHaveEnoughGem(need) == false)
        {
            // Only the check matching purchaseMethod applies; any other method goes straight to
            // the server call with no local balance check. On a shortage an alert is shown and the
            // callback is not called.
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("보석부족"));
            return;
        }

        // 골드 검사
        if (product.purchaseMethod == PurchaseMethod.GOLD && Lobby_Data_Checker.Instance.IsHaveEnoughGold(need) == false)
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("금화부족"));
            return;
        }

        // 곰포인트 검사
        if (product.purchaseMethod == PurchaseMethod.BEARPOINT && Lobby_Data_Checker.Instance.IsHaveEnoughBearPoint(need) == false)
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
            return;
        }

        // 서버 통신
        if (promotion == null)
        {
            // Without a cached promotion the normal endpoint is used, so a stale or unloaded
            // promotions cache sends an original-price request.
            PurchaseNormalItem(product.productId, callback);
        }
        else
        {
            PurchasePromotionItem(product.productId, promotion.promotion.promotionId, callback);
        }        
    }
   
    /// <summary>
    /// The normal and promotion purchase helpers differ only in the request they build; on success
    /// they play the purchase sound and invoke the callback, and they do not touch the cached lists
    /// or user data.
    /// </summary>
    private void PurchaseNormalItem(string productId, Action<ProductApi.PurchaseResult> callback)
    {
        Lobby_Request_Manager.inst.LoadingOn();

        var request = ProductApi.purchase(productId);

        RequestDelegate.request<ProductApi.PurchaseResult>(request, (
            RequestDelegateError err,
            ProductApi.PurchaseResult res) =>
        {
            Lobby_Request_Manager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_PURCHASE);
            
            if (callback != null)
            {
                callback(res);
            }
        });
    }

    private void PurchasePromotionItem(string productId, string promotionId, Action<ProductApi.PurchaseResult> callback)
    {
        Lobby_Request_Manager.inst.LoadingOn();
       
        // The promotion id comes from the cached promotion entry, not from the product config.
        var request = ProductApi.purchasePromotion(productId, promotionId);

        RequestDelegate.request<ProductApi.PurchaseResult>(request, (
            RequestDelegateError err,
            ProductApi.PurchaseResult res) =>
        {
            Lobby_Request_Manager.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_PURCHASE);
           
            if (callback != null)
            {
                callback(res);
            }
        });        
    }
    #endregion

    // ----------------------------------------------------------------
    // InApp purchase requests
    // ----------------------------------------------------------------
    #region InApp purchase

    public void RequestIAPReward_Android(InAppReceipt _Receipt)
    {
        // The purchase event is logged as soon as the request is sent, before the server answers;
        // the iOS path does not log it and passes transactionId where Android passes orderId.
        var request = ProductApi.InAppPurchase(_Receipt, _Receipt.productId);
        RequestIAPResult(request, _Receipt.productId, _Receipt.orderId);

        EventLogger.inst.LogPurchaseOnPurchased(_Receipt);
    }

    public void RequestIAPReward_Ios(InAppReceiptIos receipt)
    {
        var request = ProductApi.InAppReceiptIos(receipt, receipt.productId);
        RequestIAPResult(request, receipt.productId, receipt.transactionId);
    }

    public string GetInAppProductId()
    {
        // Returns an empty string until the first in-app request.
        return this.inAppProductId;
    }

    private void RequestIAPResult(Valvador.Http.HttpRequest req, string productId, string orderId)
    {
        // Assigned before LoadingOn and the request, so GetInAppProductId reports this id while
        // the response is pending.
        inAppProductId = productId;

        Lobby_Request_Manager.inst.LoadingOn();
        RequestDelegate.request<ProductApi.PurchaseResult>(req, (RequestDelegateError err, ProductApi.PurchaseResult res) =>
        {
            Lobby_Request_Manager.inst.LoadingOff();
            
            if (err != null)
            {
                // On failure the order id is shown in the alert for support reports, and the
                // failure is logged together with the error type.
                ArchLogger.Log("[구매시도] 실패~!");

                if (PopUpControl.inst != null)
                {
                    PopUpControl.inst.Alert
                        (LocalizationDB.Dynamic("상품 구매 오류 발생")
                            , LocalizationDB.StringFormat("스크린샷을 찍어 문의제보 부탁드립니다\\n주문번호 :: {0}", orderId));
                }

                ArchLogger.Error(err.message);
                Singleton<EventLogger>.inst.LogPurchaseResult(false, productId, err.errorType.ToString());
                return;
            }
            
            Singleton<EventLogger>.inst.LogPurchaseResult(true, productId, string.Empty);

            ArchLogger.Log("[Lobby_Request_Manager.RequestBuyGem] success / product id = {0}", productId);

            // 서버에서 보내준 재화 추가값
            if (res.user != null)
            {
                // The cached user is replaced only when the response includes it; otherwise the
                // local balances stay as they were.
                LobbyResult.SetUser(res.user);
            }

            // 팩키지 구매 성공 사운드
            if (SoundManager.Instance != null)
                SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_PURCHASE);

            if (PopUpControl.inst != null)
            {
                PopUpControl.inst.Alert
                    ( LocalizationDB.Dynamic("상품 구매 성공")
                    , LocalizationDB.Dynamic("확인 버튼을 눌러주세요"));
            }

            //------------[ 상품별 반응들 ]------------------
            if (Lobby_UIData_Refresher.Instance != null)
            {
                // The currency UI refresh runs for every successful product id, ahead of the
                // product-specific handling below.
                Lobby_UIData_Refresher.Instance.RefreshUIDataInMainCurrency();
            }
            
            //[패키지] 월간 상품은 구매 이력 확인이 필요
            if (productId.Equals("PKIP001"))
            {
                if (Lobby_Product_Manager.inst != null)
                {
                    // Refetches history with a null callback; GetProductHistory updates
                    // purchaseHistories and raises OnUpdatePurchaseHistories, which keeps
                    // IsPurchasedProduct current.
                    Lobby_Product_Manager.inst.GetProductHistory(null);
                }
            }
                        
            if (productId.Equals("PKIP002"))
            {

                // Pack characters are applied only when the character list is loaded. A missing
                // purchaseResult or packResult inside this block logs and returns, which skips the
                // enter-character update and the history refetch as well.
                if (LobbyResult.charList != null)
                {
                    if (res.purchaseResult == null)
                    {
                        ArchLogger.Error("[Lobby_Product_Manager.RequestIAPResult] purchaseResult is null");
                        return;
                    }

                    if (res.purchaseResult.packResult == null)
                    {
                        ArchLogger.Error("[Lobby_Product_Manager.RequestIAPResult] purchaseResult.packResult is null");
                        return;
                    }

                    foreach (Purchase purchase in res.purchaseResult.packResult)
                    {
                        LobbyResult.SetSelctedCharacter(purchase.character);
                    }
                }

                if (res.purchaseResult != null && res.purchaseResult.packResult != null)
                {
                    // Finds the first pack entry whose character has the same class as the current
                    // enter character; entries with no character are skipped.
                    Purchase enterPurchase = res.purchaseResult.packResult.Find(x => x.character != null &&
                                                                                x.character.characterClass == LobbyResult.enterChar.characterClass);
                    if (enterPurchase != null)
                    {
                        // Only on a match is the enter character replaced with the server copy and
                        // the main frame refreshed.
                        LobbyResult.SetEnterCharacterFromServer(enterPurchase.character);
                        if (Lobby_UIData_Refresher.Instance != null)
                        {
                            Lobby_UIData_Refresher.Instance.RefreshUIDataInMainEnterPicFrame();
                        }
                    }
                }

                if (Lobby_Product_Manager.inst != null)
                {
                    // History is refetched after the pack handling, just as for PKIP001.
                    Lobby_Product_Manager.inst.GetProductHistory(null);
                }
            }
        });
    }


    #endregion
    // ----------------------------------------------------------------
    // user method
    // ----------------------------------------------------------------
    #region user method

    public bool IsNewProduct(string productId)
    {
        // True only when a cached entry with this id exists and IsWithinPeriod holds; only the
        // first matching entry is checked.
        if (newProducts == null)
            return false;

        var newProudct = newProducts.Find(data => data.productId == productId);

        if (newProudct == null)
            return false;

        if (newProudct.IsWithinPeriod() == false)
            return false;

        return true;
    }

    public bool IsExistPromotion(string productId)
    {
        // True only when an entry exists and carries a promotion; an entry without one is logged
        // as an error and treated as no promotion.
        if (promotions == null)
            return false;

        var discountProduct = promotions.Find(data => data.productId == productId);

        if (discountProduct == null)
            return false;

        if (discountProduct.promotion == null)
        {
            ArchLogger.Error("[Lobby_Product_Manager.IsExistPromotion] promotion is null / id = {0}", productId);
            return false;
        }

        return true;
    }

    public Product GetSaleProduct(string productId) 
    {
        // Returns the entry even when its promotion is null, so callers should check
        // IsExistPromotion first, as PurchaseItem does.
        if (promotions == null)
            return null;

        var discountProduct = promotions.Find(data => data.productId == productId);

        if (discountProduct == null)
        {
            ArchLogger.Error("[Lobby_Promotion_Manager.GetPromotion] does not exist product = {0}", productId);
            return null;
        }

        return discountProduct;
    }

    public bool IsPurchasedProduct(string productId)
    {
        // Matches on product id alone against the cached history, which stays stale until
        // GetAllProduct or GetProductHistory runs again.
        if (purchaseHistories == null)
            return false;

        var purchasedProduct = purchaseHistories.Find(data => data.productId == productId);

        if (purchasedProduct == null)
            return false;

        return true;
    }

    #endregion
}
