/*
 * The lobby root's Start sets each panel type's static Instance to the first component of that
 * type found beneath the root. Some panels then have InitConnectObject run. Everything here
 * depends on those panels sitting under this object.
 */
using System;
using UnityEngine;

/// <summary>
/// Root of the lobby screen. On Start it registers the lobby panels found beneath it (inactive
/// ones too) as their types' instances and connects their children.
/// </summary>
public class Lobby_Main : MonoBehaviourInstance<Lobby_Main>
{
    public Lobby_Setting_Device_Social socialMain;

    void Start()
    {
        Lobby_Tab_Record_Recent.Instance = Find<Lobby_Tab_Record_Recent>(null);
        Lobby_Tab_Record_Score.Instance = Find<Lobby_Tab_Record_Score>(null);
        Lobby_Setting_Info_AccessTerms.Instance = Find<Lobby_Setting_Info_AccessTerms>(null);
        // Only panels given a connect action have InitConnectObject called. The first three above
        // are registered without it.
        Lobby_Tab_Purchase_VIP.Instance = Find<Lobby_Tab_Purchase_VIP>(panel => panel.InitConnectObject());
        Lobby_Tab_Purchase_Currency.Instance = Find<Lobby_Tab_Purchase_Currency>(panel => panel.InitConnectObject());
        Lobby_Tab_Purchase.Instance = Find<Lobby_Tab_Purchase>(panel => panel.InitConnectObject());
        Lobby_Tab_Record.Instance = Find<Lobby_Tab_Record>(panel => panel.InitConnectObject());
        Lobby_Tab_Shop_Items.Instance = Find<Lobby_Tab_Shop_Items>(panel => panel.InitConnectObject());
        Lobby_Tab_Shop_Potential.Instance = Find<Lobby_Tab_Shop_Potential>(panel => panel.InitConnectObject());
        Lobby_Setting_Main.Instance = Find<Lobby_Setting_Main>(panel => panel.InitConnectObject());
    }

    private T Find<T>(Action<T> connect) where T : Component
    {
        // The true argument includes inactive objects. If no panel is found, the result is null:
        // connect is skipped and the panel type's Instance becomes null.
        T panel = GetComponentInChildren<T>(true);
        if (panel != null && connect != null)
            connect(panel);
        return panel;
    }

    public void RefeshSettingNewIcon()
    {
        // The new-settings icon shows when at least one support notification is counted.
        transform.FindChild("Btn_Main_Setting/Icon_New").gameObject.SetActive(LobbyResult.helpshiftNotiCount >= 1);
    }
}
