/*
 * Exercises the lobby shop and purchase flow against a test host that boots a client to the lobby
 * and answers its requests from an in-memory server. Each test builds a fresh lobby with
 * `Lobby()`, then drives it by simulated button clicks, popup taps and frame pumping. Results are
 * checked on three sides: the client cache in `LobbyResult`, the server's user state, and the
 * labels and popups on screen. Some tests change static state such as the language, device type or
 * paid-store flag, and restore it in `finally` so later tests are not affected.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Builds the smallest lobby the shop tests need: popup and manager singletons, then a
    /// `Lobby_Main` hierarchy holding the purchase panel with its two tabs, the item shop and the
    /// potential shop. The purchase panel is deactivated only after its tabs are attached, so
    /// `transform.Find` still reaches them. Two frames are run so the new components initialise
    /// before any test touches them.
    /// </summary>
    static TestHost Lobby()
    {
        var host = new TestHost();
        host.BootToLobby();
        LocalizationDB.language = SupportLanguage.English;
        new GameObject("PopUp").AddComponent<PopUpControl>();
        foreach (var type in new[] { typeof(Lobby_Request_Manager), typeof(Lobby_Product_Manager), typeof(Lobby_InAppPurchase), typeof(Lobby_UIData_Refresher), typeof(Lobby_Data_Checker), typeof(LayerControl) })
            new GameObject(type.Name).AddComponent(type);
        var main = new GameObject("Lobby_Main").AddComponent<Lobby_Main>().transform;
        var purchase = Child<Lobby_Tab_Purchase>(main, "Panel_Purchase");
        purchase.gameObject.AddComponent<Lobby_Tab_Control>();
        Child<Lobby_Tab_Purchase_Currency>(purchase.transform, "Tab_Purchase_Currency");
        Child<Lobby_Tab_Purchase_VIP>(purchase.transform, "Tab_Purchase_VIP");
        purchase.gameObject.SetActive(false);
        Child<Lobby_Tab_Shop_Items>(main, "Panel_Shop_Items");
        Child<Lobby_Tab_Shop_Potential>(main, "Panel_Shop_Potential").prefab = Resources.Load<GameObject>("Lobby/Lobby_Potential_Item");
        TestHost.RunFrames(2);
        return host;
    }

    /// <summary>
    /// Creates a named child under `parent` so that path lookups such as
    /// `main.Find("Panel_Purchase")` resolve, and returns the added component.
    /// </summary>
    static T Child<T>(Transform parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Simulates an NGUI button press: finds the button by path under `target` and reuses or adds a
    /// `UIButtonMessage` on it. It then aims the message at `target` with the given function name
    /// and fires it, as a real tap would.
    /// </summary>
    static void Click(Component target, string function, string button)
    {
        var go = target.transform.Find(button).gameObject;
        var message = go.GetComponent<UIButtonMessage>() ?? go.AddComponent<UIButtonMessage>();
        message.target = target.gameObject;
        message.functionName = function;
        message.OnClick();
    }

    static string Label(Component c, string path) => c.transform.Find(path).GetComponent<UILabel>().text;
    static string Price => Label(TestHost.Popup, "Obj_Price/Label_Price");
    /// <summary>
    /// True while the request manager's loading overlay is shown; the tests use it to tell whether
    /// a request is in flight.
    /// </summary>
    static bool Loading => Lobby_Request_Manager.inst.transform.Find("Obj_Loading").gameObject.activeSelf;
    static int Server(TestHost host, string key) => (int)host.Server.State.User[key];

    /// <summary>
    /// Pumps frames until a popup whose text ends with `text` is on screen. Any other popup that
    /// shows up first is tapped away, so intermediate messages don't stall the wait.
    /// </summary>
    static void AwaitPopup(string text)
    {
        TestHost.Run(() =>
        {
            if (TestHost.PopupShown && !TestHost.PopupText.EndsWith(text))
                TestHost.TapPopup();
            return TestHost.PopupShown && TestHost.PopupText.EndsWith(text);
        });
    }

    /// <summary>
    /// Starts a purchase and pumps frames until the callback delivers a result, which is returned
    /// for checking.
    /// </summary>
    static ProductApi.PurchaseResult Buy(ProductConfigData product)
    {
        ProductApi.PurchaseResult result = null;
        Lobby_Product_Manager.inst.PurchaseItem(product, r => result = r);
        TestHost.Run(() => result != null);
        return result;
    }

    [Fact]
    public void ShopDataRequestsFillTheCachesThatTheQueriesAnswerFrom()
    {
        using (var host = Lobby())
        {
            var m = Lobby_Product_Manager.inst;
            var raised = new List<string>();
            m.OnUpdateNewProducts += () => raised.Add("new");
            m.OnUpdatePromotions += () => raised.Add("promotions");
            m.OnUpdatePurchaseHistories += () => raised.Add("history");
            m.OnUpdateAllProduct += () => raised.Add("all");
            // The window for GMIP002 ended a day ago, so it is cached but must not count as new;
            // GMIP001 comes from the route's own data.
            LobbyRoutes.Current.NewProducts.Add(JObject.FromObject(new { productId = "GMIP002", startTime = DateTime.Now.AddDays(-9), endTime = DateTime.Now.AddDays(-1) }));
            LobbyRoutes.Current.PurchaseHistories.Add(JObject.FromObject(new { usn = 1, pid = "GBGM001", ldt = 0 }));

            m.GetNewProduct(null);
            // The loading overlay goes up as soon as the request is sent and comes down when the
            // update event fires.
            Assert.True(Loading);
            TestHost.Run(() => raised.Count == 1);
            Assert.False(Loading);
            m.GetPromotions(null);
            TestHost.Run(() => raised.Count == 2);
            m.GetProductHistory(null);
            TestHost.Run(() => raised.Count == 3);
            Assert.True(m.IsNewProduct("GMIP001"));
            Assert.False(m.IsNewProduct("GMIP002"));
            Assert.True(m.IsExistPromotion("GDGM002"));
            Assert.Equal(40f, m.GetSaleProduct("GDGM002").salePrice);
            Assert.Null(m.GetSaleProduct("GDGM001"));
            Assert.True(m.IsPurchasedProduct("GBGM001"));
            Assert.False(m.IsPurchasedProduct("GBGM002"));

            // Emptying the server's promotions and then fetching all products shows that
            // `GetAllProduct` refreshes the promotion cache as well.
            LobbyRoutes.Current.Promotions.Clear();
            m.GetAllProduct(null);
            TestHost.Run(() => raised.Count == 4);
            Assert.False(m.IsExistPromotion("GDGM002"));
            Assert.Single(m.GetOwnCharacters);
            Assert.Equal(new[] { "new", "promotions", "history", "all" }, raised);
        }
    }

    [Fact]
    public void BuyingWithGemGoldOrAPromotionTakesThePriceOnTheServer()
    {
        using (var host = Lobby())
        {
            // The user starts with 1000 gem and 1000 gold: the booster leaves 980 gem and the gold
            // product leaves 500 gold.
            Assert.Equal(980, Buy(GameDB.product.FindBooster("GBGM001")).user.gem);
            Assert.Equal(500, Buy(GameDB.product.Find("RCGD001")).user.gold);

            Lobby_Product_Manager.inst.GetPromotions(null);
            TestHost.Run(() => Lobby_Product_Manager.inst.GetAllPromotion != null);
            // 45 gem is below the full price of 50 but above the sale price of 40, so the client
            // check passes only because it uses the promotion price. The server then takes 40 from
            // its own 980, giving 940.
            LobbyResult.user.gem = 45;
            Assert.Equal(940, Buy(GameDB.product.FindBasicProduct("GDGM002")).user.gem);
            Assert.Equal(940, Server(host, "gem"));

            var bear = GameDB.product.FindBasicProduct("GDBP001");
            Assert.Equal(900, Buy(bear).user.bearPoint);
            // Only the server's bear points are lowered. The client still holds 900 and sends the
            // request, so the shortage popup here comes back from the server.
            host.Server.State.User["bearPoint"] = 99;
            Lobby_Product_Manager.inst.PurchaseItem(bear, null);
            AwaitPopup(LocalizationDB.Dynamic("포인트부족"));
        }
    }

    [Fact]
    public void TooLittleCurrencyOrARequestOnItsWaySendsNothing()
    {
        using (var host = Lobby())
        {
            bool bought = false;
            // Each balance is one short of its price (20 gem, 500 gold, and the bear-point cost).
            // The shortage popup must appear at once with no loading overlay, showing the check is
            // done on the client before any request.
            LobbyResult.user.gem = 19;
            LobbyResult.user.gold = 499;
            LobbyResult.user.bearPoint = 0;
            foreach (var (product, text) in new[] { (GameDB.product.FindBooster("GBGM001"), "보석부족"), (GameDB.product.Find("RCGD001"), "금화부족"), (GameDB.product.FindBasicProduct("GDBP001"), "포인트부족") })
            {
                Lobby_Product_Manager.inst.PurchaseItem(product, r => bought = true);
                Assert.EndsWith(LocalizationDB.Dynamic(text), TestHost.PopupText);
                Assert.False(Loading);
                TestHost.TapPopup();
            }

            LobbyResult.user.gem = 1000;
            // With the loading overlay already up, a new purchase is dropped. After 30 frames the
            // callback has not run and the server balances are untouched.
            Lobby_Request_Manager.inst.LoadingOn();
            Lobby_Product_Manager.inst.PurchaseItem(GameDB.product.FindBooster("GBGM001"), r => bought = true);
            TestHost.RunFrames(30);
            Assert.False(bought);
            Assert.Equal(1000, Server(host, "gem"));
            Assert.Equal(1000, Server(host, "gold"));
        }
    }

    [Fact]
    public void UnpaidStoreAnswerIsLoggedAndRestoredAndAnUnknownIdIsFalse()
    {
        using (var host = Lobby())
        {
            var log = new List<string>();
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);
            var store = Lobby_InAppPurchase.Instance;
            Assert.NotNull(store.GetItemById("GMIP001"));
            // GDGM001 is not a store product, so the store refuses it. GMIP001 is accepted, but
            // without a paid flag the store reports a declined payment and then a restore. The
            // payload token is left on the server and no gem is granted.
            Assert.False(store.PurchaseItem("GDGM001"));
            Assert.True(store.PurchaseItem("GMIP001"));
            TestHost.Run(() => log.Contains("Transactions restored. callback isSuccess = True"));
            Assert.Contains("Purchase failed: id = GMIP001  / reason = PAYMENT_DECLINED", log);
            Assert.Single(LobbyRoutes.Current.PayloadTokens);
            Assert.Equal(1000, Server(host, "gem"));
        }
    }

    [Fact]
    public void PaidStorePurchaseFromTheCurrencyTabGrantsTheGems()
    {
        using (var host = Lobby())
        {
            Lobby_Tab_Purchase.Instance.ShowInAppPurchasePanel(PurchaseMethod.GEM);
            var user = LobbyResult.user;
            // The paid flag is static, so it is cleared in `finally` even if an assertion fails.
            Unibiller.SetPaidForTest(true);
            try
            {
                Click(Lobby_Tab_Purchase_Currency.Instance, "OnClickPurchaseCurrency", "Btn_Buy_GMIP001");
                TestHost.TapPopup();
                AwaitPopup(LocalizationDB.Dynamic("확인 버튼을 눌러주세요"));
                Assert.StartsWith(LocalizationDB.Dynamic("상품 구매 성공"), TestHost.PopupText);
                // A successful purchase swaps in a fresh user object from the server reply rather
                // than editing the old one. The gem label then shows 1000 + 10 = 1010, and the
                // payload token has been consumed.
                Assert.NotSame(user, LobbyResult.user);
                TestHost.Run(() => Label(Lobby_Main.Instance, "Obj_Main_Currency/Label_Gem") == "1010");
                Assert.Equal(1010, Server(host, "gem"));
                Assert.Equal("GMIP001", Lobby_Product_Manager.inst.GetInAppProductId());
                Assert.Empty(LobbyRoutes.Current.PayloadTokens);
            }
            finally
            {
                Unibiller.SetPaidForTest(false);
            }
        }
    }

    [Fact]
    public void PurchasePanelTabsSwitchShowAndClose()
    {
        using (var host = Lobby())
        {
            var panel = Lobby_Tab_Purchase.Instance;
            var currency = Lobby_Tab_Purchase_Currency.Instance.gameObject;
            var vip = Lobby_Tab_Purchase_VIP.Instance.gameObject;
            var currencyMark = panel.transform.Find("Tabs/Btn_Purchase_CURRENCY/Selected").gameObject;
            var vipMark = panel.transform.Find("Tabs/Btn_Purchase_VIP/Selected").gameObject;
            // The spring panel's target shows where the currency list has been scrolled to.
            var spring = Lobby_Tab_Purchase_Currency.Instance.scrollViewPurchaseCurrency.GetComponent<SpringPanel>();

            Click(panel, "OnClickPurchase", "Tabs/Btn_Purchase_CURRENCY");
            Assert.True(panel.gameObject.activeSelf && currency.activeSelf && currencyMark.activeSelf);
            Assert.False(vip.activeSelf || vipMark.activeSelf);
            // Choosing the currency tab by hand leaves the list at the top (0). Opening the panel
            // for gems scrolls it to 362.
            Assert.Equal(0f, spring.target.y);

            Click(panel, "OnClickPurchase", "Tabs/Btn_Purchase_VIP");
            Assert.True(vip.activeSelf && vipMark.activeSelf);
            Assert.False(currency.activeSelf || currencyMark.activeSelf);
            Click(Lobby_Tab_Purchase_VIP.Instance, "OnClickCharacterSKin", "Btn_VIP_Close");
            Assert.False(panel.gameObject.activeSelf);

            panel.ShowInAppPurchasePanel(PurchaseMethod.GEM);
            Assert.True(panel.gameObject.activeSelf && currency.activeSelf);
            Assert.Equal(362f, spring.target.y);
            Click(panel, "OnClickPurchase", "Btn_Purchase_Close");
            Assert.False(panel.gameObject.activeSelf);
        }
    }

    [Fact]
    public void CurrencyTabShowsItsProductsAndBuysTheConfirmedOne()
    {
        using (var host = Lobby())
        {
            Lobby_Tab_Purchase.Instance.ShowInAppPurchasePanel(PurchaseMethod.GOLD);
            var tab = Lobby_Tab_Purchase_Currency.Instance;
            var ids = "GDGM001 GDGM002 GDGM003 GDGM004 GMIP001 GMIP002 GMIP003 GMIP004 GMIP005 GMIP006".Split(' ');
            for (int i = 0; i < ids.Length; i++)
            {
                // The first four products sit in gold slots numbered 1 to 4. The rest sit in
                // in-app gem slots counted from 1, so i = 4 maps to Gem_1 and i = 9 to Gem_6.
                var slot = tab.transform.Find("Scroll_Purchase_Currency/" + (i < 4 ? "Obj_Buy_Currency_Gold_" + (i + 1) : "Obj_Purchase_InApp_Currency_Gem_" + (i - 3)));
                Assert.Equal(LocalizationDB.Dynamic("Shop/" + ids[i] + "/Name"), Label(slot, "Label_Name"));
            }

            Click(tab, "OnClickPurchaseCurrency", "Btn_Buy_GMIP001");
            // Store prices are formatted per language: the English layout shows "₩1,200" and the
            // Korean one "1200원". `TapPopup(false)` declines each confirmation, so nothing is
            // bought.
            Assert.Equal("₩1,200", Price);
            TestHost.TapPopup(false);
            LocalizationDB.language = SupportLanguage.Korean;
            Click(tab, "OnClickPurchaseCurrency", "Btn_Buy_GMIP001");
            Assert.Equal("1200원", Price);
            TestHost.TapPopup(false);
            LocalizationDB.language = SupportLanguage.English;

            Click(tab, "OnClickPurchaseCurrency", "Btn_Buy_GDGM002");
            Assert.Equal(LocalizationDB.Dynamic("구매") + " / " + LocalizationDB.Dynamic("Shop/GDGM002/Name"), TestHost.PopupText);
            // No promotions were fetched in this test, so the full price of 50 applies and the
            // balance drops to 1000 − 50 = 950.
            Assert.Equal("50", Price);
            TestHost.TapPopup();
            AwaitPopup(LocalizationDB.Dynamic("확인 버튼을 눌러주세요"));
            TestHost.Run(() => Label(Lobby_Main.Instance, "Obj_Main_Currency/Label_Gem") == "950");
            TestHost.TapPopup();

            // On a desktop device the in-app product only reports that it is not available.
            // Gem-priced products still open their normal confirmation with a price.
            SystemInfo.deviceType = DeviceType.Desktop;
            try
            {
                Click(tab, "OnClickPurchaseCurrency", "Btn_Buy_GMIP002");
                Assert.EndsWith(LocalizationDB.Dynamic("준비중입니다."), TestHost.PopupText);
                TestHost.TapPopup();
                Click(tab, "OnClickPurchaseCurrency", "Btn_Buy_GDGM001");
                Assert.Equal("10", Price);
            }
            finally
            {
                SystemInfo.deviceType = DeviceType.Handheld;
            }
        }
    }

    [Fact]
    public void BoosterPurchaseAddsUsesOrHoursToTheUser()
    {
        using (var host = Lobby())
        {
            var shop = Lobby_Tab_Shop_Items.Instance;
            shop.RefeshTotalUIDataInThisPanel();
            Assert.Equal("50", Label(shop, "Scroll_Shop_Booster/Obj_Shop_Booster_Gold_2/Label_Price"));
            Assert.Equal(LocalizationDB.Dynamic("Shop/NCGM001/Name"), Label(shop, "Scroll_Shop_Booster/Obj_Shop_Item_Etc_2/Label_Name"));

            Click(shop, "OnClickShopBooster", "Btn_Shop_GBGM002");
            Assert.Equal("50", Price);
            TestHost.TapPopup();
            AwaitPopup(LocalizationDB.Dynamic("아이템 구매 성공"));
            Assert.Equal(3, LobbyResult.user.goldBoosterRemainCount);
            TestHost.TapPopup();

            Click(shop, "OnClickShopBooster", "Btn_Shop_EBGM003");
            TestHost.TapPopup();
            AwaitPopup(LocalizationDB.Dynamic("아이템 구매 성공"));
            // The hour booster adds 24 × 3600 = 86400 seconds and sets an expiry a day ahead. The
            // server has taken 50 + 30 gem from 1000.
            Assert.Equal(24 * 3600, LobbyResult.user.leagueRankBoostTimerRemainSeconds);
            Assert.True(LobbyResult.leagueRankBoosterExpirationTime > DateTime.Now.AddHours(23));
            Assert.Equal(1000 - 50 - 30, Server(host, "gem"));
        }
    }

    [Fact]
    public void BoostersAndReviveAreBlockedWhileActiveOrOutsideTheirLeagues()
    {
        using (var host = Lobby())
        {
            var shop = Lobby_Tab_Shop_Items.Instance;
            shop.RefeshTotalUIDataInThisPanel();
            var user = LobbyResult.user;
            var checker = Lobby_Data_Checker.Instance;
            // Clicks a booster and expects the popup to end with the formatted refusal message.
            // The expected text is built with the same `LocalizationDB.StringFormat` and checker
            // helpers the shop uses, so the test doesn't depend on how times are formatted.
            void Blocked(string id, string key, params object[] args)
            {
                Click(shop, "OnClickShopBooster", "Btn_Shop_" + id);
                Assert.EndsWith(" / " + LocalizationDB.StringFormat(key, args), TestHost.PopupText);
                TestHost.TapPopup();
            }

            user.goldBoosterRemainCount = 2;
            Blocked("GBGM001", "특별수당횟수남음", 2);
            user.goldBoosterRemainCount = 0;
            user.goldBoostTimerRemainSeconds = 7200;
            LobbyResult.goldBoosterExpirationTime = DateTime.Now.AddSeconds(7200.5);
            Blocked("GBGM004", "특별수당남음", checker.GetBoosterItemRemainTime(LobbyResult.goldBoosterExpirationTime));

            user.leagueRankBoosterRemainCount = 1;
            Blocked("EBGM001", "정보수첩횟수남음", 1);
            user.leagueRankBoosterRemainCount = 0;
            user.leagueRankBoostTimerRemainSeconds = 3600;
            LobbyResult.leagueRankBoosterExpirationTime = DateTime.Now.AddSeconds(3600.5);
            Blocked("EBGM004", "정보수첩남음", checker.GetBoosterItemRemainTime(LobbyResult.leagueRankBoosterExpirationTime));
            user.leagueRankBoostTimerRemainSeconds = 0;
            user.league = LEAGUE.LION;
            Blocked("EBGM002", "육식리그는 경험치 부스터 아이템\\n 구매가 불가능합니다.");

            LobbyResult.freeReviveExpirationTime = DateTime.Now.AddSeconds(100.5);
            Blocked("RVIP001", "보조연구원남음", checker.GetBoosterItemRemainTime(LobbyResult.freeReviveExpirationTime));
            // An expiry of now counts as no longer active, so the revive opens its store
            // confirmation with the ₩3,300 price instead of a refusal.
            LobbyResult.freeReviveExpirationTime = DateTime.Now;
            Click(shop, "OnClickShopBooster", "Btn_Shop_RVIP001");
            Assert.Equal("₩3,300", Price);
            TestHost.TapPopup(false);
            user.league = LEAGUE.HYENA;
            Blocked("RVIP001", "초식리그는 보조 연구원 아이템\\n 구매가 불가능합니다.");
        }
    }

    /// <summary>
    /// The start of the nickname input popup text; `TypeName` checks for it to confirm the input is
    /// open.
    /// </summary>
    static string AskName => LocalizationDB.Dynamic("닉네임 변경") + " / ";

    static void TypeName(string name)
    {
        Assert.Equal(AskName, TestHost.PopupText);
        TestHost.Popup.Find("Input").GetComponent<UIInput>().value = name;
        TestHost.TapPopup();
    }

    [Fact]
    public void NicknameChangeAsksTheServerThenModifiesTheName()
    {
        using (var host = Lobby())
        {
            // The flow is input popup, then a confirmation naming the new nickname, then the
            // server call. The nickname is updated in the client cache, on the server and on the
            // main label, and 100 gem is taken (1000 → 900).
            Click(Lobby_Tab_Shop_Items.Instance, "OnClickShopBooster", "Btn_Shop_NCGM001");
            TypeName("Hunter7");
            TestHost.Run(() => TestHost.PopupShown);
            Assert.StartsWith(LocalizationDB.Dynamic("닉네임 변경 확인") + " / Hunter7", TestHost.PopupText);
            TestHost.TapPopup();
            AwaitPopup(LocalizationDB.Dynamic("닉네임 변경 성공"));
            Assert.Equal("Hunter7", LobbyResult.user.nickname);
            Assert.Equal("Hunter7", (string)host.Server.State.User["nickname"]);
            Assert.Equal(900, Server(host, "gem"));
            Assert.Equal("Hunter7", Label(Lobby_Main.Instance, "Obj_Main_User/Label_Nickname"));
        }
    }

    [Fact]
    public void EachNicknameCheckOrATakenNameReopensTheInput()
    {
        using (var host = Lobby())
        {
            Click(Lobby_Tab_Shop_Items.Instance, "OnClickShopBooster", "Btn_Shop_NCGM001");
            // Each bad name gets its own client-side message, and `TypeName` then asserts the
            // input popup has reopened. The cases cover a newline, a special character, a
            // forbidden word, a name too short, a name too long and a reserved name.
            foreach (var (name, key) in new[] {
                ("ab\ncd", "개행문자 입력은 불가능합니다."), ("ab#cd", "특수문자나 공백은 불가능합니다."),
                ("x시발x", "닉네임에 금지 단어가 포함되어 있습니다."), ("a", "최소 2글자 이상\\n 닉네임을 설정해주세요."),
                ("abcdefghijklmnopq", "닉네임은 최대 8글자 입니다."), ("Admin", "사용하고 있는 닉네임입니다.") })
            {
                TypeName(name);
                AwaitPopup(LocalizationDB.Dynamic(key));
                TestHost.TapPopup();
            }

            TypeName("Fresh1");
            TestHost.Run(() => TestHost.PopupShown);
            // The name is registered on the server only after the confirmation appears, so it
            // passes the client checks and is refused by the server. The test expects result code
            // 9068, the input reopened and the nickname still "Player".
            host.Server.State.Nicknames.Add("Fresh1");
            TestHost.TapPopup();
            AwaitPopup(LocalizationDB.Dynamic("닉네임이 이미 존재합니다."));
            Assert.Equal(9068, LobbyResult.resultCode);
            TestHost.TapPopup();
            Assert.Equal(AskName, TestHost.PopupText);
            Assert.Equal("Player", LobbyResult.user.nickname);
        }
    }

    [Fact]
    public void PotentialSkillsUnlockOwnedSelectActiveAndReportExpired()
    {
        using (var host = Lobby())
        {
            var panel = Lobby_Tab_Shop_Potential.Instance;
            var unlocked = panel.unlocked.transform.Find("Grid");
            // With skill 6001 active, the first owned entry is marked selected and shows a
            // non-empty remaining time.
            LobbyResult.user.activatedPotentialSkillId = 6001;
            panel.RefeshTotalUIDataInThisPanel();
            TestHost.Run(() => !Loading);
            Assert.True(panel.unlocked.activeSelf);
            Assert.False(panel.locked.activeSelf);
            Assert.True(unlocked.GetChild(0).Find("Sprite_Select").gameObject.activeSelf);
            Assert.NotEqual(string.Empty, Label(unlocked.GetChild(0), "Label_Remain"));

            // With no skills left on the server, the refresh reports 6001 as expired and switches
            // to the locked view.
            LobbyRoutes.Current.PotentialSkills.Clear();
            panel.RefeshTotalUIDataInThisPanel();
            TestHost.Run(() => TestHost.PopupShown);
            Assert.EndsWith(LocalizationDB.StringFormat("잠재력 {0}의 사용기간이 만료되었습니다", GameDB.specialty.Find((Specialty)6001).GetName()), TestHost.PopupText);
            Assert.True(panel.locked.activeSelf);
            Assert.False(panel.unlocked.activeSelf);

            // After the expiry popup is dismissed, the panel loads again and returns to the
            // unlocked view. The activated id stays 6001 and its entry is still selected.
            TestHost.TapPopup();
            TestHost.Run(() => !Loading && panel.unlocked.activeSelf);
            Assert.Equal(6001, LobbyResult.user.activatedPotentialSkillId);
            Assert.True(unlocked.GetChild(0).Find("Sprite_Select").gameObject.activeSelf);
        }
    }
}
