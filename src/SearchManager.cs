using System.Collections;
using UnityEngine;

/// <summary>
/// Searches the current area: blocks the search area while it runs, plays the search effect when the option is on,
/// then asks the server.
/// </summary>
public class SearchManager : MonoBehaviourInstance<SearchManager>
{
    private const float SEARCH_EFFECT_TIME = 0.5f;

    private GameObject searchEffect;

    protected override void _Awake()
    {
        searchEffect = transform.FindChild("SearchEffect").gameObject;
        searchEffect.SetActive(false);
    }

    public void Search()
    {
        if (!Ingame_Panel<Ingame_Basic>.inst.GetActiveSearch())
        {
            return;
        }
        SoundManager.Instance.PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        Ingame_Panel<Ingame_Basic>.inst.SetActiveSearch(false);
        StartCoroutine(SearchRoutine());
    }

    private IEnumerator SearchRoutine()
    {
        if (GlobalData.GetSearchOption())
        {
            EffectControl.Play_UISprite_Animation(searchEffect, "Fx_Search_", 7, false, false, false);
            yield return new WaitForSeconds(SEARCH_EFFECT_TIME);
        }

        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.Search();
        }
        Ingame_Panel<Ingame_Basic>.inst.SetActiveSearch(true);
    }
}
