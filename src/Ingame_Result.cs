using UnityEngine;

/// <summary>
/// The end-of-match result (a win, or a defeat when the player's match ended with a dead reason): the player's
/// character, nickname, level and kills; its button goes back to the lobby.
/// </summary>
public class Ingame_Result : Ingame_Panel<Ingame_Result>
{
    private bool isLeaving;

    protected override void _Awake()
    {
        gameObject.SetActive(false);
    }

    public void OnResultBasic()
    {
        var player = Ingame.inst.player;
        string title = Ingame.inst.state.deadReason != null ? "패배" : (GlobalData.IsScenarioMode ? "클리어" : "승리");
        GameUtil.Bind<UILabel>(transform, "Label_Title").text = LocalizationDB.Dynamic(title);
        GameUtil.Bind<UITexture>(transform, "Texture_Character").mainTexture = GameDB.character.GetSkinTexture(player.fieldCharacter.activeCharacterSkinType);
        GameUtil.Bind<UILabel>(transform, "Label_Name").text = player.fieldCharacter.userNickname;
        GameUtil.Bind<UILabel>(transform, "Label_Level").text = "Lv." + player.fieldCharacter.characterAbility.level;
        GameUtil.Bind<UILabel>(transform, "Label_Kill").text = string.Format(LocalizationDB.Dynamic("{0}킬"), player.GetTotalKill());
        isLeaving = false;
    }

    public void OnClickLobby()
    {
        if (isLeaving)
        {
            return;
        }
        isLeaving = true;
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        GlobalData.LoadLobbyScene();
    }
}
