/*
 * Runs the lobby shop tab that sells gold and exp boosters, a revive ticket and a nickname change.
 * InitConnectObject finds the ten slot objects and the section titles, and SetProductStruct then
 * pairs each slot with its product config as a ShopItem, so it must run after InitConnectObject.
 * OnClickShopBooster picks a handler from the clicked object's name. A booster of the same kind
 * that is still active, or a running free revive period, blocks a new purchase. Otherwise a league
 * check and a purchase popup follow, and confirming sends IAP products to the store and the rest
 * to BuyItem, which updates the cached user data. The nickname item instead runs an input popup,
 * local checks, a server duplicate check and a change request.
 */
using UnityEngine;
using BlackSurvival.Model;
using Valvador.Http;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Tab_Shop_Items : MonoBehaviour
{
    /// <summary>
    /// Length of both slot arrays. The ten index constants below run from 0 to 9, and each names
    /// the same slot in both arrays, so a new slot needs a larger count and its own constant.
    /// </summary>
    private const byte MAX_SHOP_BOOSTER_COUNT = 10;

    //Gold Booster
    private const byte SHOP_BOOSTER_GOLD_OBJECT_INDEX_1 = 0;
    private const byte SHOP_BOOSTER_GOLD_OBJECT_INDEX_2 = 1;
    private const byte SHOP_BOOSTER_GOLD_OBJECT_INDEX_3 = 2;
    private const byte SHOP_BOOSTER_GOLD_OBJECT_INDEX_4 = 3;

    //Exp Booster
    private const byte SHOP_BOOSTER_EXP_OBJECT_INDEX_1 = 4;
    /// <summary>
    /// Exp slots must stay at 4–7, directly before the revive slot, because the league check picks
    /// them as any index from EXP_1 up to, but not including, REVIVE_1.
    /// </summary>
    private const byte SHOP_BOOSTER_EXP_OBJECT_INDEX_2 = 5;
    private const byte SHOP_BOOSTER_EXP_OBJECT_INDEX_3 = 6;
    private const byte SHOP_BOOSTER_EXP_OBJECT_INDEX_4 = 7;

    //Revive Free Ticket
    private const byte SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1 = 8;

    //Nick Name Change
    private const byte SHOP_OBJECT_INDEX_LIGHT_NICKNAME_CHANGE = 9;

    private static Lobby_Tab_Shop_Items instance;
    public static Lobby_Tab_Shop_Items Instance { get { return instance; } set { instance = value; } }

    /// <summary>
    /// Slot objects indexed by the constants above. InitConnectObject fills them once, and
    /// SetProductStruct reads their transforms.
    /// </summary>
    private GameObject[] arrShopBoosterItemObj;
    /// <summary>
    /// ShopItem wrappers at the same indices. They are rebuilt on every SetProductStruct call and
    /// read when a purchase popup opens.
    /// </summary>
    private ShopItem[] arrShopBoosterItem;
    private UILabel lbBoosterItem_Gold_Title = null;
    private UILabel lbBoosterItem_Exp_Title = null;
    private UILabel lbBoosterItem_Revive_Title = null;

    private UIScrollView scrollView;

    #region Initialize

    public void InitConnectObject()
    {
        // Each path must exist under this object, because the FindChild result is dereferenced
        // directly with no null check.
        arrShopBoosterItemObj = new GameObject[MAX_SHOP_BOOSTER_COUNT];
        arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_1] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Gold_1").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_2] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Gold_2").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_3] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Gold_3").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_4] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Gold_4").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_1] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Diary_1").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_2] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Diary_2").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_3] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Diary_3").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_4] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Diary_4").gameObject;
        arrShopBoosterItemObj[SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Booster_Revival").gameObject;
        arrShopBoosterItemObj[SHOP_OBJECT_INDEX_LIGHT_NICKNAME_CHANGE] = base.gameObject.transform.FindChild("Scroll_Shop_Booster/Obj_Shop_Item_Etc_2").gameObject;

        // Kept so SetProductStruct can reset the scroll position after a rebuild.
        scrollView = base.gameObject.transform.FindChild("Scroll_Shop_Booster").GetComponent<UIScrollView>();
        lbBoosterItem_Gold_Title = base.transform.FindChild("Scroll_Shop_Booster/Bg_Shop_Booster_Gold_Title/Label_Shop_Booster_Gold_Title").GetComponent<UILabel>();
        lbBoosterItem_Exp_Title = base.transform.FindChild("Scroll_Shop_Booster/Bg_Shop_Booster_Diary_Title/Label_Shop_Booster_Diary_Title").GetComponent<UILabel>();
        lbBoosterItem_Revive_Title = base.transform.FindChild("Scroll_Shop_Booster/Bg_Shop_Booster_Researcher_Title/Label_Shop_Booster_Researcher_Title").GetComponent<UILabel>();

        // Titles are localized once, at connect time. A later language switch does not reach them
        // unless this method runs again.
        lbBoosterItem_Gold_Title.text = LocalizationDB.Dynamic("Lobby_LUI/Shop/Booster_Gold");
        lbBoosterItem_Exp_Title.text = LocalizationDB.Dynamic("Lobby_LUI/Shop/Booster_Exp");
        lbBoosterItem_Revive_Title.text = LocalizationDB.Dynamic("아이템");
    }
    #endregion
    #region Refresh UI

    /// <summary>
    /// A full panel refresh only rebuilds the product wrappers. The slot objects found earlier are
    /// reused.
    /// </summary>
    public void RefeshTotalUIDataInThisPanel()
    {
        SetProductStruct();
    }

    #endregion

    #region Refresh Item Info(Shop Booster)

    /// <summary>
    /// Builds a new ShopItem for each slot. Boosters are looked up by product ID string, and the
    /// revive and nickname items by ProductType. These ID strings are the same ones
    /// OnClickShopBooster and BuyItem switch on.
    /// </summary>
    public void SetProductStruct()
    {
        //부스터 아이템 구조체 초기화
        if (arrShopBoosterItem != null)
        {
            arrShopBoosterItem = null;
        }

        // A new array on every call drops the wrappers from the previous refresh.
        arrShopBoosterItem = new ShopItem[MAX_SHOP_BOOSTER_COUNT];
        arrShopBoosterItem[SHOP_BOOSTER_GOLD_OBJECT_INDEX_1] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_1].transform, GameDB.product.FindBooster("GBGM001"));
        arrShopBoosterItem[SHOP_BOOSTER_GOLD_OBJECT_INDEX_2] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_2].transform, GameDB.product.FindBooster("GBGM002"));
        arrShopBoosterItem[SHOP_BOOSTER_GOLD_OBJECT_INDEX_3] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_3].transform, GameDB.product.FindBooster("GBGM003"));
        arrShopBoosterItem[SHOP_BOOSTER_GOLD_OBJECT_INDEX_4] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_GOLD_OBJECT_INDEX_4].transform, GameDB.product.FindBooster("GBGM004"));
        arrShopBoosterItem[SHOP_BOOSTER_EXP_OBJECT_INDEX_1] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_1].transform, GameDB.product.FindBooster("EBGM001"));
        arrShopBoosterItem[SHOP_BOOSTER_EXP_OBJECT_INDEX_2] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_2].transform, GameDB.product.FindBooster("EBGM002"));
        arrShopBoosterItem[SHOP_BOOSTER_EXP_OBJECT_INDEX_3] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_3].transform, GameDB.product.FindBooster("EBGM003"));
        arrShopBoosterItem[SHOP_BOOSTER_EXP_OBJECT_INDEX_4] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_EXP_OBJECT_INDEX_4].transform, GameDB.product.FindBooster("EBGM004"));
        arrShopBoosterItem[SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1] = new ShopItem(arrShopBoosterItemObj[SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1].transform, GameDB.product.FindBasicProduct(ProductType.REVIVE));
        arrShopBoosterItem[SHOP_OBJECT_INDEX_LIGHT_NICKNAME_CHANGE] = new ShopItem(arrShopBoosterItemObj[SHOP_OBJECT_INDEX_LIGHT_NICKNAME_CHANGE].transform, GameDB.product.FindBasicProduct(ProductType.NICKNAME));
        // Returns the list to its start after the slots are rebound.
        scrollView.ResetPosition();
    }
    #endregion

    #region Show Buy PopUP

    /// <summary>
    /// Common path for every slot purchase. The index must be one of the slot constants. League
    /// gating runs first, then the popup is shown with price text from ConvertPrice.
    /// </summary>
    private void OnClickSetItemProductAndShowSelectBuyPopUp(byte _ItemIndex)
    {
        // 구매 가능한 리그인지 체크

        #region 경험치 부스터 하이에나리그 체크

        if (_ItemIndex >= SHOP_BOOSTER_EXP_OBJECT_INDEX_1 && _ItemIndex < SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1)
        {
            // Exp slots 4–7 are refused for any league that compares above HYENA, so this relies
            // on the LEAGUE enum order. For example, index 5 with a league above HYENA shows the
            // alert and stops.
            if (LobbyResult.user.league > LEAGUE.HYENA)
            {
                PopUpControl.inst.Alert(LocalizationDB.Dynamic("구매 불가"), LocalizationDB.Dynamic("육식리그는 경험치 부스터 아이템\\n 구매가 불가능합니다."), null);

                return;
            }
        }
        #endregion

        #region 부활티켓 프리마이트 리그 체크

        else if (_ItemIndex == SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1)
        {
            // This is the exact complement of the exp rule, so each league can buy exactly one of
            // the exp boosters and the revive ticket. Gold and nickname slots are not gated here.
            if (LobbyResult.user.league <= LEAGUE.HYENA)
            {
                PopUpControl.inst.Alert(LocalizationDB.Dynamic("구매 불가"), LocalizationDB.Dynamic("초식리그는 보조 연구원 아이템\\n 구매가 불가능합니다."), null);

                return;
            }
        }

        #endregion

        // Captured in a local variable so the confirm callback uses the product shown in this
        // popup, even if SetProductStruct rebuilds the array before the user confirms.
        ProductConfigData product = arrShopBoosterItem[_ItemIndex].Shop_Item_Product;

        PopUpControl.inst.PurcharseSpritePopup(LocalizationDB.Dynamic("아이템"),
            arrShopBoosterItem[_ItemIndex].Shop_Item_Name,
            arrShopBoosterItem[_ItemIndex].Shop_Item_PopUp_Desc,
            ConvertPrice(product.purchaseMethod, product.productId, product.originalPrice),
            product.purchaseMethod,
            arrShopBoosterItem[_ItemIndex].GetShopItemImgName(),
            () =>
            {
                // Only the confirm action reaches here. IAP products go through the store, and any
                // other purchase method is bought in game.
                if (product.purchaseMethod == PurchaseMethod.IAP)
                {
                    InAppPurchase(product.productId);
                }
                else
                {
                    BuyItem(product);
                }
            });
    }

    /// <summary>
    /// Tries the store purchase first. Only when that call returns false does it buy the basic
    /// product with the same ID through Lobby_Product_Manager. Unlike BuyItem, that path changes no
    /// cached counts; it only refreshes the currency UI and shows an alert.
    /// </summary>
    private void InAppPurchase(string productId)
    {
        if (!Lobby_InAppPurchase.Instance.PurchaseItem(productId))
        {
            var product = GameDB.product.FindBasicProduct(productId);
            if (product == null)
            {
                // Stops with a log entry when the ID matches no basic product, so the user gets no
                // message.
                ArchLogger.Warning("Poduct null");
                return;
            }

            Lobby_Product_Manager.inst.PurchaseItem(product, result =>
            {
                Lobby_UIData_Refresher.Instance.RefreshUIDataInMainCurrency();
                PopUpControl.inst.Alert(LocalizationDB.Dynamic("상품 구매 성공"), LocalizationDB.Dynamic("확인 버튼을 눌러주세요"), null);
            });
        }
    }

    /// <summary>
    /// IAP prices use the store's localized string when the store knows the item and the language
    /// is not Korean. Otherwise the price is truncated to an integer and given the won suffix, so
    /// 3300.7 becomes "3300원". Prices for other purchase methods use plain float formatting, so 50
    /// becomes "50".
    /// </summary>
    private string ConvertPrice(PurchaseMethod purchaseMethod, string productId, float price)
    {
        if (purchaseMethod == PurchaseMethod.IAP)
        {
            var purchasableItem = Lobby_InAppPurchase.Instance.GetItemById(productId);
            if (purchasableItem != null && LocalizationDB.language != SupportLanguage.Korean)
            {
                return purchasableItem.localizedPriceString;
            }
            else
            {
                return string.Format("{0}{1}", (int)price, "원");
            }
        }
        
        return price.ToString();
    }

    /// <summary>
    /// On a successful purchase, updates the cached user counters so the lobby shows the new
    /// booster without reloading the user.
    /// </summary>
    private void BuyItem(ProductConfigData product)
    {
        Lobby_Product_Manager.inst.PurchaseItem(product, result =>
        {
            SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_PURCHASE);

            switch (product.productId)
            {
                case "GBGM001":
                    // Count-based boosters add originalAmount uses to the remaining count.
                    LobbyResult.user.goldBoosterRemainCount += product.originalAmount;
                    break;
                case "GBGM002":
                    LobbyResult.user.goldBoosterRemainCount += product.originalAmount;
                    break;
                case "GBGM003":
                    // Timed boosters treat originalAmount as hours. For example, 3 adds 10800
                    // seconds to any time already left, and SetBoosterItemExpirationTime then
                    // derives the new expiry from the updated seconds.
                    LobbyResult.user.goldBoostTimerRemainSeconds += product.originalAmount * 3600;
                    LobbyResult.SetBoosterItemExpirationTime();
                    break;
                case "GBGM004":
                    LobbyResult.user.goldBoostTimerRemainSeconds += product.originalAmount * 3600;
                    LobbyResult.SetBoosterItemExpirationTime();
                    break;
                case "EBGM001":
                    LobbyResult.user.leagueRankBoosterRemainCount += product.originalAmount;
                    break;
                case "EBGM002":
                    LobbyResult.user.leagueRankBoosterRemainCount += product.originalAmount;
                    break;
                case "EBGM003":
                    // Same hour-to-second conversion for timed exp boosters, which are tracked in
                    // the league rank fields.
                    LobbyResult.user.leagueRankBoostTimerRemainSeconds += product.originalAmount * 3600;
                    LobbyResult.SetBoosterItemExpirationTime();
                    break;
                case "EBGM004":
                    LobbyResult.user.leagueRankBoostTimerRemainSeconds += product.originalAmount * 3600;
                    LobbyResult.SetBoosterItemExpirationTime();
                    break;
            }

            // Runs for every product, including IDs that match no case above, such as the revive
            // ticket.
            Lobby_UIData_Refresher.Instance.RefreshUIDataInMainCurrency();
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("아이템 구매 성공"), null);
        });
    }

    #endregion

    #region Click Shop Item 관련

    /// <summary>
    /// Compares StringUtil.GetLastIndexString's result on the clicked object's name with "Close"
    /// and the product IDs. Button names must produce exactly these strings; any other value only
    /// plays the click sound.
    /// </summary>
    public void OnClickShopBooster(GameObject _gameObj)
    {
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN);

        string _ObjIndex = StringUtil.GetLastIndexString(_gameObj.name);
        switch (_ObjIndex)
        {
            case "Close":
                {
                    //BackBtn
                    LayerControl.Instance.CloseLastPanel();
                    break;
                }
            case "GBGM001": //특별수당 1회권
                {
                    // Gold IDs map to slots 0–3. BuyGoldBosster refuses the purchase while any
                    // gold booster is still active.
                    BuyGoldBosster(SHOP_BOOSTER_GOLD_OBJECT_INDEX_1);
                    break;
                }
            case "GBGM002": //특별수당 3회권
                {
                    BuyGoldBosster(SHOP_BOOSTER_GOLD_OBJECT_INDEX_2);
                    break;
                }
            case "GBGM003": //특별수당 3시간
                {
                    BuyGoldBosster(SHOP_BOOSTER_GOLD_OBJECT_INDEX_3);
                    break;
                }
            case "GBGM004": //특별수당 15시간
                {
                    BuyGoldBosster(SHOP_BOOSTER_GOLD_OBJECT_INDEX_4);
                    break;
                }
            case "EBGM001": //정보수첩 1회권
                {
                    // Exp IDs map to slots 4–7 under the same rule, using the league rank
                    // counters.
                    BuyExpBooster(SHOP_BOOSTER_EXP_OBJECT_INDEX_1);
                    break;
                }
            case "EBGM002": //정보수첩 3회권
                {
                    BuyExpBooster(SHOP_BOOSTER_EXP_OBJECT_INDEX_2);
                    break;
                }
            case "EBGM003": //정보수첩 3시간
                {
                    BuyExpBooster(SHOP_BOOSTER_EXP_OBJECT_INDEX_3);
                    break;
                }
            case "EBGM004": //정보수첩 15시간
                {
                    BuyExpBooster(SHOP_BOOSTER_EXP_OBJECT_INDEX_4);
                    break;
                }
            case "RVIP001": //보조연구원 부활권
                {
                    // Compares against the local clock with DateTime.Now. While the free revive
                    // period lasts, the remaining time is shown instead of the purchase popup.
                    if (LobbyResult.freeReviveExpirationTime > System.DateTime.Now)
                    {
                        PopUpControl.inst.AlertNoCallback(LocalizationDB.StringFormat("보조연구원남음", MonoBehaviourInstance<Lobby_Data_Checker>.Instance.GetBoosterItemRemainTime(LobbyResult.freeReviveExpirationTime)));
                    }
                    else
                    {
                        OnClickSetItemProductAndShowSelectBuyPopUp(SHOP_BOOSTER_REVIVE_OBJECT_INDEX_1);
                    }
                    break;
                }
            case "NCGM001": //닉네임 변경 아이템
                {
                    // The nickname item skips the purchase popup and goes straight to the name
                    // input popup.
                    OnClickShowNickNamePopUp();
                    break;
                }
        }
    }

    /// <summary>
    /// Refuses a purchase while any uses or any timed seconds remain. The uses message wins when
    /// both are set, so a count of 2 with 100 seconds left shows the count message.
    /// </summary>
    private void BuyGoldBosster(byte productID)
    {
        if (LobbyResult.user.goldBoosterRemainCount > 0 || LobbyResult.user.goldBoostTimerRemainSeconds > 0)
        {
            string strMessage = string.Empty;
            if (LobbyResult.user.goldBoosterRemainCount > 0)
            {
                strMessage = LocalizationDB.StringFormat("특별수당횟수남음", LobbyResult.user.goldBoosterRemainCount);
            }
            else
            {
                strMessage = LocalizationDB.StringFormat("특별수당남음", MonoBehaviourInstance<Lobby_Data_Checker>.Instance.GetBoosterItemRemainTime(LobbyResult.goldBoosterExpirationTime));
            }
            PopUpControl.inst.AlertNoCallback(strMessage);
        }
        else
        {
            OnClickSetItemProductAndShowSelectBuyPopUp(productID);
        }
    }

    /// <summary>
    /// Same rule as BuyGoldBosster, applied to the league rank booster count and timer.
    /// </summary>
    private void BuyExpBooster(byte productID)
    {
        if (LobbyResult.user.leagueRankBoosterRemainCount > 0 || LobbyResult.user.leagueRankBoostTimerRemainSeconds > 0)
        {
            string strMessage = string.Empty;
            if (LobbyResult.user.leagueRankBoosterRemainCount > 0)
            {
                strMessage = LocalizationDB.StringFormat("정보수첩횟수남음", LobbyResult.user.leagueRankBoosterRemainCount);
            }
            else
            {
                strMessage = LocalizationDB.StringFormat("정보수첩남음", MonoBehaviourInstance<Lobby_Data_Checker>.Instance.GetBoosterItemRemainTime(LobbyResult.leagueRankBoosterExpirationTime));
            }
            PopUpControl.inst.AlertNoCallback(strMessage);
        }
        else
        {
            OnClickSetItemProductAndShowSelectBuyPopUp(productID);
        }
    }

    /// <summary>
    /// 닉네임 확인 팝업 클릭 이벤트
    /// </summary>
    public void OnClickNickNameChange()
    {
        // The value is read from the shared popup input. CheckExistNickName and RequestBuyNickName
        // read it again later, so the input must still hold this text until the change request is
        // sent.
        string currentInputName = PopUpControl.inst.GetInputValue();

        // 개행 문자 입력 시도 체크
        if (StringUtil.IsIncludedLineFeed(currentInputName))
        {
            // 화이트 닉네임입니다. - 팝업으로 닉네임 변경을 다시 요청할 수 있도록
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("불가능한 닉네임"), LocalizationDB.Dynamic("개행문자 입력은 불가능합니다."), OnClickShowNickNamePopUp);
            return;
        }

        // 공백 혹은 특수문자 포함 유무 체크
        if (!StringUtil.IsVaildStr(currentInputName))
        {
            // Only the invalid-character and banned-word cases clear the input. The other failures
            // keep the text so the user can edit it, and every failure reopens the input popup
            // through its alert callback.
            PopUpControl.inst.ClearInput();
            // 화이트 닉네임입니다. - 팝업으로 닉네임 변경을 다시 요청할 수 있도록
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("불가능한 닉네임"), LocalizationDB.Dynamic("특수문자나 공백은 불가능합니다."), OnClickShowNickNamePopUp);
            return;
        }

        // 욕 포함 블록
        if (Crosstales.BadWord.BadWordController.Instance.IsBadWord(currentInputName, "Korean_NickName"))
        {
            PopUpControl.inst.ClearInput();
            // 화이트 닉네임입니다. - 팝업으로 닉네임 변경을 다시 요청할 수 있도록
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("경고"), LocalizationDB.Dynamic("닉네임에 금지 단어가 포함되어 있습니다."), OnClickShowNickNamePopUp);
            return;
        }

        // 한글 2 글자 미만 체크
        if (currentInputName.Length < 2)
        {
            // 화이트 닉네임입니다. - 팝업으로 닉네임 변경을 다시 요청할 수 있도록
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("글자수 미만"), LocalizationDB.Dynamic("최소 2글자 이상\\n 닉네임을 설정해주세요."), OnClickShowNickNamePopUp);
            // Length counts UTF-16 characters, so a single character such as "a" is rejected.
            return;
        }

        // 한글 8글자를 초과하면 닉네임 포멧을 어기고 있습니다. - 입력이 정확하지 않습니다.
        if (StringUtil.IsOverSizeANSI(currentInputName, 16)) //UTF8로 체크하면 2byte - 25개 / ANSI로 체크할 경우 16개이므로 ANSI기준
        {
            //화이트 닉네임입니다. - 팝업으로 닉네임 변경을 다시 요청할 수 있도록
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("글자수 초과"), LocalizationDB.Dynamic("닉네임은 최대 8글자 입니다."), OnClickShowNickNamePopUp);
            return;
        }

        // 공백이 포함됐을 때는 이 곳으로 진입. - 팝업으로 닉네임 변경을 다시 요청할 수 있도록 - 공백이 하나라도 포함되면 원천 차단
        if (StringUtil.IsIncludedSpaceChar(currentInputName))
        {
            //화이트 닉네임이고 입력이 정확하지 않음 - 팝업으로 닉네임 변경을 다시 요청할 수 있도록
            PopUpControl.inst.Alert(LocalizationDB.Dynamic("불가능한 닉네임"), LocalizationDB.Dynamic("닉네임에 공백은 불가능합니다."), OnClickShowNickNamePopUp);
            return;
        }

        // The server check starts only after every local check passes, and it runs as a coroutine
        // on this component.
        base.StartCoroutine(CheckExistNickName());
    }

    /// <summary>
    /// 기존에 닉네임과 중복 되는지 체크
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckExistNickName()
    {
        // Loading stays on until the response arrives and is turned off before either branch
        // below.
        Lobby_Request_Manager.inst.LoadingOn();

        using (HttpRequest req = UserApi.checkExistNickName(PopUpControl.inst.GetInputValue()))
        {
            yield return StartCoroutine(req);

            UserApi.ExistNickNameResult result = ApiRequestHandler.Process<UserApi.ExistNickNameResult>(req);

            Lobby_Request_Manager.inst.LoadingOff();
            // Any null result from ApiRequestHandler.Process lands here and is shown as a name
            // already in use, then the input popup reopens.
            if (result == null)
            {
                //존재하고 있는 닉네임
                PopUpControl.inst.Alert(LocalizationDB.Dynamic("존재하는 닉네임"), LocalizationDB.Dynamic("사용하고 있는 닉네임입니다."), () =>
                {
                    OnClickShowNickNamePopUp();
                });

                yield break;
            }

            // Asks for confirmation in a two-button alert. Only the confirm button moves on to
            // BuyNickName with the nickname product's ID; cancel does nothing.
            ProductConfigData product = GameDB.product.FindBasicProduct(ProductType.NICKNAME);
            PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("닉네임 변경 확인"), Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(은)는 사용 가능한 닉네임입니다. 변경할까요?", PopUpControl.inst.GetInputValue())), () =>
            {
                BuyNickName(product.productId);
            }, null);
        }
    }

    /// <summary>
    /// Public entry point that runs the change request as a coroutine on this component.
    /// </summary>
    public void BuyNickName(string _productId)
    {
        StartCoroutine(RequestBuyNickName(_productId));
    }

    private IEnumerator RequestBuyNickName(string _productId)
    {
        Lobby_Request_Manager.inst.LoadingOn();

        // Captured before the request so the cached nickname set on success matches the name that
        // was sent.
        string nickName = PopUpControl.inst.GetInputValue();
        using (HttpRequest req = UserApi.modifyShopNickName(nickName))
        {
            yield return StartCoroutine(req);

            UserApi.ModifyResult result = ApiRequestHandler.Process<UserApi.ModifyResult>(req);

            Lobby_Request_Manager.inst.LoadingOff();
            // On success, updates the cached nickname and refreshes both the currency and the user
            // UI.
            if (result != null)
            {
                LobbyResult.user.nickname = nickName;
                Lobby_UIData_Refresher.Instance.RefreshUIDataInMainCurrency();
                Lobby_UIData_Refresher.Instance.RefreshUIDataInMainUser();
                SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_PURCHASE);
                PopUpControl.inst.Alert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("닉네임 변경 성공"), null);
            }
            else
            {
                string errorResult = string.Empty;

                // Only result code 9068 gets an alert here, and that alert reopens the input
                // popup. Any other failure ends with no message from this method.
                if (LobbyResult.resultCode == 9068)
                {
                    errorResult = LocalizationDB.Dynamic("닉네임이 이미 존재합니다.");
                    PopUpControl.inst.Alert(LocalizationDB.Dynamic("알림"), errorResult, OnClickShowNickNamePopUp);
                }
            }
        }
    }

    /// <summary>
    /// Also serves as the retry target for every failed check above. Its confirm button runs the
    /// validation in OnClickNickNameChange.
    /// </summary>
    public void OnClickShowNickNamePopUp()
    {
        PopUpControl.inst.InputPopup(
        LocalizationDB.Dynamic("닉네임 변경"), "확인", false,

        () =>
        {
            // 확인 후 닉네임 사용여부 체크
            OnClickNickNameChange();
        }, null);
    }
    #endregion
}
