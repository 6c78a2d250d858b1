/*
 * Redraw entry points for the lobby screens. The currency refresh fetches the amounts, stores them
 * in LobbyResult.user and then sets the three main-screen labels. The other methods draw straight
 * from LobbyResult or call the panels' own refresh methods through their static Instance, which
 * must already be set when they are called.
 */
using UnityEngine;
using Valvador.Http;

/// <summary>
/// Redraws lobby screens from LobbyResult; the currency is first asked from the server, since
/// purchases change it there.
/// </summary>
public class Lobby_UIData_Refresher : MonoBehaviourInstance<Lobby_UIData_Refresher>
{
    public void RefreshUIDataInMainCurrency()
    {
        HttpRequest req = HttpRequestFactory.Get(ApiConstants.Url("/users/{0}/currency", LobbyResult.user.userNum));
        RequestDelegate.request<CurrencyResult>(req, (err, res) =>
        {
            // On an error only the message is logged; LobbyResult and the labels keep their old
            // values.
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            // The cached user takes the server's amounts as well as the labels, so later reads of
            // LobbyResult agree with what is shown.
            LobbyResult.user.gem = res.gem;
            LobbyResult.user.gold = res.gold;
            LobbyResult.user.bearPoint = res.bearPoint;
            SetMainLabel("Obj_Main_Currency/Label_Gem", res.gem.ToString());
            SetMainLabel("Obj_Main_Currency/Label_Gold", res.gold.ToString());
            SetMainLabel("Obj_Main_Currency/Label_BearPoint", res.bearPoint.ToString());
        });
    }

    public void RefreshUIDataInMainEnterPicFrame()
    {
        // The class number is padded to three digits: class 7 picks the sprite
        // "Character_Profile_007".
        Lobby_Main.Instance.transform.FindChild("Obj_Main_EnterPicFrame/Sprite_Character").GetComponent<UISprite>().spriteName =
            string.Format("Character_Profile_{0:000}", LobbyResult.enterChar.characterClass);
    }

    public void RefreshUIDataInMainUser()
    {
        SetMainLabel("Obj_Main_User/Label_Nickname", LobbyResult.user.nickname);
    }

    public void RefreshUIDataInSettingManBGM()
    {
        Lobby_Setting_Main.Instance.RefeshUI_BGM();
    }

    public void RefreshUIDataInSettingManFX()
    {
        Lobby_Setting_Main.Instance.RefeshUI_FX();
    }

    public void RefreshUIDataInSettingLanguage()
    {
        Lobby_Setting_Main.Instance.RefreshUI_Language();
    }

    public void RefreshUIDataInTabPurchaseCurrency()
    {
        Lobby_Tab_Purchase_Currency.Instance.RefeshTotalUIDataInThisPanel();
    }

    public void RefreshUIDataInTabRecordRecent()
    {
        Lobby_Tab_Record_Recent.Instance.RefeshTotalUIDataInThisPanel();
    }

    public void RefreshUIDataInTabRecordScore()
    {
        Lobby_Tab_Record_Score.Instance.RefeshTotalUIDataInThisPanel();
    }

    private void SetMainLabel(string path, string text)
    {
        Lobby_Main.Instance.transform.FindChild(path).GetComponent<UILabel>().text = text;
    }

    /// <summary>
    /// The body of the currency answer; only these three amounts are read from it.
    /// </summary>
    public class CurrencyResult
    {
        public int gem;
        public int gold;
        public int bearPoint;
    }
}
