/*
 * Shows or hides a clickable cover object and sets the scene's back-key status to match, CLOSE
 * when shown and NONE when hidden; clicking it or calling Close closes the opened ingame panel and
 * hides it.
 */
using UnityEngine;

public class Ingame_MainCollider : MonoBehaviourInstance<Ingame_MainCollider>
{
	protected override void _Awake()
	{		
		// Starting hidden also resets the back-key status to NONE.
		SetActiveMainCollider(false);
	}

	public void SetActiveMainCollider(bool _Active)
	{
		this.gameObject.SetActive( _Active );

		if (_Active)
		{
			GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;
		}
		else
		{
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
		}
	}

	public void Close()
	{
		OnClickCloseCollider();
	}

	public void OnClickAutoCloseCollider()
	{
		OnClickCloseCollider();
	}
	
	public void OnClickCloseCollider()
	{
		if ( !this.gameObject.activeSelf )
		{
			ArchLogger.Debug("[Ingame_MainCollider] this gameobject is deactive");
			return;
		}
		// A blocking panel keeps both the panel and this object open.
		if ( Singleton<IngamePanelManager>.inst.IsExistBlockPanel() )
		{
			ArchLogger.Debug("[Ingame_MainCollider] IsExistBlockPanel =  true");
			return;
		}
		Singleton<IngamePanelManager>.inst.closeOpenedPanel();
		SetActiveMainCollider(false);
	}
	public void CloseAllPopupPanel()
	{
		Singleton<IngamePanelManager>.inst.closeAllPopupPanel();
		// Hides directly rather than through SetActiveMainCollider, so the back-key status is left
		// as it was.
		gameObject.SetActive(false);
	}
	public void CloseAllPanel()
	{
		Singleton<IngamePanelManager>.inst.closeAll();
		gameObject.SetActive(false);
	}
}
