/*
 * Builds the shop's HTTP requests without sending them, and declares the classes their answers
 * deserialize into. Catalogue, history and promotion reads and the payload token are GETs.
 * Purchases paid in game currency are PUTs on the product's own path. Store purchases POST the
 * receipt, serialized with Json.NET, to a path for each platform. Every URL comes from
 * ApiConstants.Url, with the ids passed in as arguments.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;
using Newtonsoft.Json;

public static class ProductApi
{
    public static HttpRequest newProducts()
    {
        return HttpRequestFactory.Get(ApiConstants.Url("/products/new"));
    }

    public static HttpRequest ProductAll()
    {
        return HttpRequestFactory.Get(ApiConstants.Url("/products/all"));
    }

    public static HttpRequest productsHistory()
    {
        return HttpRequestFactory.Get(ApiConstants.Url("/products/history"));
    }

    public static HttpRequest PromotionInfo()
    {
        return HttpRequestFactory.Get(ApiConstants.Url("/products/promotions"));
    }

    /**
     * 보석, 금화, 곰포인트 구매
     */
    public static HttpRequest purchase(string productId)
    {
        // The product id goes into the path and nothing is sent as a body, so the id alone picks
        // what is bought.
        return HttpRequestFactory.Put(ApiConstants.Url("/products/{0}/purchase", productId));
    }

    public static HttpRequest purchasePromotion(string productId, string promotionId)
    {
        return HttpRequestFactory.Put(ApiConstants.Url("/products/{0}/promotions/{1}/purchase", productId, promotionId));
    }

    /**
     * 스토어 결제 영수증 확인 후 지급
     */
    public static HttpRequest InAppPurchase(InAppReceipt receipt, string productId)
    {
        // The body is the receipt's JSON. This path is for the Android store; InAppReceiptIos
        // below posts its own receipt type to the iOS path.
        return HttpRequestFactory.Post(ApiConstants.Url("/products/{0}/inapp/android", productId), JsonConvert.SerializeObject(receipt));
    }

    public static HttpRequest InAppReceiptIos(InAppReceiptIos receipt, string productId)
    {
        return HttpRequestFactory.Post(ApiConstants.Url("/products/{0}/inapp/ios", productId), JsonConvert.SerializeObject(receipt));
    }

    /**
     * 결제 토큰 발급 (영수증의 developerPayload 로 돌아온다)
     */
    public static HttpRequest MakePayload()
    {
        return HttpRequestFactory.Get(ApiConstants.Url("/products/payload"));
    }

    public class NewProductResult
    {
        public List<NewProduct> newProduct;
    }

    public class ProductAllResult
    {
        /// <summary>
        /// One answer that covers the new, promotion and history lists the separate requests above
        /// fetch, plus the owned characters and skins.
        /// </summary>
        public List<NewProduct> newProduct;
        public List<Product> promotionProducts;
        public List<PurchaseHistory> purchaseHistories;
        public List<Character> ownCharacters;
        public List<CharacterSkin> ownSkins;
    }

    public class PurchaseHistoryResult
    {
        public List<PurchaseHistory> purchaseHistories;
    }

    public class PromotionResult
    {
        public List<Product> promotionProducts;
    }

    public class PurchaseResult
    {
        public User user;
        public Purchase purchaseResult;
    }

    public class PayloadResult
    {
        public string iapToken;
    }
}
