/*
 * Holds the static reference to the VIP purchase tab, which Lobby_Tab_Purchase shows or hides; its
 * only click handler closes the last panel on "Close".
 */
using UnityEngine;

public class Lobby_Tab_Purchase_VIP : MonoBehaviour
{
	private static Lobby_Tab_Purchase_VIP instance;
	
	public static Lobby_Tab_Purchase_VIP Instance
	{
		get
		{
			return instance;
		}
		
		set
		{
			instance = value;
		}
	}
	
	public void InitConnectObject()
	{	
	}

	// 캐릭터 스킨 확인 팝업
	private void OnClickCharacterSKin(GameObject _gameObj)
	{
		switch(StringUtil.GetLastIndexString(_gameObj.name))
		{
		case "Close": MonoBehaviourInstance<LayerControl>.Instance.CloseLastPanel();break;
		default: break; 
		}
	}
}
