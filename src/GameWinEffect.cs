/*
 * Plays the victory sequence and then hands off to the result panel. GameWin stops the scenario,
 * closes other UI, forces any battle to end, and polls each frame until the game status is Idle or
 * five seconds pass. It then waits one more second and calls ShowWin, which resets the objects and
 * label texts and starts a chain in which each step names the next. The chain runs through seven
 * yellow-filter steps passed by method name to EffectControl, a timed NextStep into the speaker
 * effect, and DOTween completion callbacks into the win text and end button. OnClickEnd runs once
 * per win, guarded by isClickedBtnEnd, which GameWin clears.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class GameWinEffect : Ingame_Panel<GameWinEffect>
{
    GameObject objCicle;
    GameObject objFilterYellow;
    GameObject btnConfrim;

    GameObject objSpeaker;
    GameObject objSpeaker_Big_Copy_Left;
    GameObject objSpeaker_Big_Copy_Right;

    GameObject objWinText;
    UILabel lbMono_1;
    UILabel lbMono_2;

    /// <summary>
    /// Shared by every NextStep call; ExcuteNextStep clears and re-targets it each time, so it only
    /// ever holds the latest step name.
    /// </summary>
    EventDelegate nextEvent = new EventDelegate(); //다음 단계로 나아가기 위한 이벤트
    
    /// <summary>
    /// Duration of the speaker's grow to 1.1 scale; the shrink back in ReturnSpeakerScale has its
    /// own 0.15 s.
    /// </summary>
    float scaleUpSpeakerTime = 0.3f;
    /// <summary>
    /// Used for both the scale-up and the fade-out of the two speaker copies, so they finish
    /// together.
    /// </summary>
    float afterImagerEffectTime = 0.5f;

    #region __IngamePanel_Class_Methods__
    /// <summary>
    /// Looks up children by path once; if a child is renamed in the hierarchy, the lookup returns
    /// null and the .gameObject access throws here. The panel is then deactivated until GameWin
    /// turns it on.
    /// </summary>
    protected override void _Awake()
    {
        objCicle = transform.FindChild("Circle").gameObject;
        objFilterYellow = transform.FindChild("Filter_Yellow").gameObject;
        btnConfrim = transform.FindChild("Btn_Result").gameObject;
        objSpeaker = transform.FindChild("Obj_Speaker").gameObject;
        objSpeaker_Big_Copy_Left = transform.FindChild("Obj_Speaker/Spr_Speaker_Big_Copy_Left").gameObject;
        objSpeaker_Big_Copy_Right = transform.FindChild("Obj_Speaker/Spr_Speaker_Big_Copy_Right").gameObject;
        objWinText = transform.FindChild("Spr_Win_Text").gameObject;
        lbMono_1 = transform.FindChild("Label_Mono_1").GetComponent<UILabel>();
        lbMono_2 = transform.FindChild("Label_Mono_2").GetComponent<UILabel>();
        gameObject.SetActive(false);
    }
    #endregion

    #region Game Win Step
    public void GameWin()
    {
        // 게임 강제 종료
        if (MonoBehaviourInstance<Scenario.ScenarioManager>.Instance != null)
        {
            MonoBehaviourInstance<Scenario.ScenarioManager>.Instance.Release();
        }

        ArchLogger.Log("[WIN] GameWin");
        // Resets the wait budget so each win gets the full five seconds in CheckIngameStatus, and
        // the end button so each win can open the result.
        waitTime = 0f;
        isClickedBtnEnd = false;

        GlobalData.ModeStatus = GameMode.PLAYEND;                      
        MonoBehaviourInstance<Ingame_MainCollider>.Instance.CloseAllPopupPanel();
        Ingame_Panel<Ingame_Basic>.inst.close();

        // Activation must come before the StartCoroutine below, because Unity cannot start a
        // coroutine on an inactive GameObject.
        gameObject.SetActive(true);

        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle) // 승리했지만 치료 중일 때 강제 치료 종료
        {
            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
        }
        
        StartCoroutine(CheckIngameStatus());
    }

    private const float MAX_WAIT_TIME = 5.0f;
    /// <summary>
    /// Seconds spent polling, summed from Time.deltaTime; at 60 fps the five-second cap is about
    /// 300 frames.
    /// </summary>
    float waitTime;

    /// <summary>
    /// Each pass checks once, waits to the end of the frame and starts a fresh copy of itself
    /// instead of looping. It leaves once the status is Idle or waitTime reaches 5 s, so a status
    /// that never becomes Idle still leads to the win screen.
    /// </summary>
    IEnumerator CheckIngameStatus()
    {
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Idle && waitTime < MAX_WAIT_TIME)
        {
            waitTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
            StartCoroutine(CheckIngameStatus());
        }
        else
        {
            yield return new WaitForSeconds(1.0f);

            ShowWin();
        }
    }

    /// <summary>
    /// The reset and text setup below must run before StartGameWinEffectStep, since steps 2 and 3
    /// fade in the labels from the colors and texts set here.
    /// </summary>
    private void ShowWin()
    {
        ArchLogger.Log("[WIN] ShowWin");

        SoundManager.Instance.PlaySoundFX(SoundFXType.WIN);

        GlobalData.LoadAtlasLobby();

        MonoBehaviourInstance<Ingame_MainCollider>.Instance.CloseAllPanel();
        Singleton<IngamePanelManager>.inst.openPanel(GameWinEffect.inst);

        InitBeforePlayGameWinEffect();
        SetGameWinMessageMnono();
        StartGameWinEffectStep();
    }

    /// <summary>
    /// Enabling turns on the collider and fades the button from alpha 0 to 1 over 0.5 s; disabling
    /// only turns the collider off before the SetActive below. The UIKeyBinding is added only when
    /// missing, so repeated calls never stack Escape bindings on the button.
    /// </summary>
    public void SetActiveEndBtn(bool flag)
    {
        Debug.Log("[WinEffect] SetActiveEndBtn = " + flag);

        if (flag)
        {
            btnConfrim.GetComponent<BoxCollider2D>().enabled = true;
            EffectControl.Play_Alpha_From_To(btnConfrim, 0.5f, 0f, 1f, UITweener.Style.Once);
        }
        else
        {
            btnConfrim.GetComponent<BoxCollider2D>().enabled = false;
        }

        // 안드로이드 백키 버튼 처리
        btnConfrim.SetActive(flag);
        if (btnConfrim.GetComponent<UIKeyBinding>() == null)
        {
            var uiKeyBinding = btnConfrim.AddComponent<UIKeyBinding>();
            uiKeyBinding.keyCode = KeyCode.Escape;
        }
    }
    /// <summary>
    /// Called on every ShowWin, so a later win starts from the same values; the win text stays
    /// hidden until ShowWinTextEffect.
    /// </summary>
    private void InitBeforePlayGameWinEffect()
    {
        EffectControl.Init_Obj_Before_Play(objSpeaker, new Vector2(0, 44), new Vector2(0.3f, 0.3f), 0, 0);
        EffectControl.Init_Obj_Before_Play(objCicle, 0, 0);
        EffectControl.Init_Obj_Before_Play(btnConfrim, new Vector2(0, -282), new Vector2(1, 1), 0, 0);
        EffectControl.Init_Obj_Before_Play(lbMono_1.gameObject, new Vector2(-81, 116), new Vector2(1, 1), 0, 0);
        EffectControl.Init_Obj_Before_Play(lbMono_2.gameObject, new Vector2(0, 66), new Vector2(1, 1), 0, 0);
        objWinText.SetActive(false);
    }
    #endregion
    #region Game Win Step

    public void StartGameWinEffectStep()
    {
        FilterYellow_STEP1();
    }
    public void FilterYellow_STEP1()
    {
        // Fades the filter from 0.3 to 1 over 0.2 s; the string names the method to continue with,
        // so renaming any FilterYellow_STEP method needs the matching string changed.
        EffectControl.Play_Alpha_From_To(objFilterYellow, 0.2f, 0.3f, 1f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP2");
    }
    public void FilterYellow_STEP2()
    {
        EffectControl.Play_Alpha(objFilterYellow, 1f, 0.05f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP3");
        // Label 1 fades from 0 to 1 over 1 s; its color alpha was set to 0 in
        // SetGameWinMessageMnono, so it is invisible until here.
        EffectControl.Play_Alpha_From_To(lbMono_1.gameObject, 1f, 0f, 1f, UITweener.Style.Once);
    }
    public void FilterYellow_STEP3()
    {
        EffectControl.Play_Alpha(objFilterYellow, 1f, 0.2f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP4");
        // Label 2 fades from 0.3 to 1 over 1 s, starting while label 1 is still fading in.
        EffectControl.Play_Alpha_From_To(lbMono_2.gameObject, 1f, 0.3f, 1f, UITweener.Style.Once);
    }
    public void FilterYellow_STEP4()
    {
        EffectControl.Play_Alpha(objFilterYellow, 0.45f, 0.05f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP5");
    }
    public void FilterYellow_STEP5()
    {
        EffectControl.Play_Alpha(lbMono_1.gameObject, 0.7f, 0f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP6");
    }
    public void FilterYellow_STEP6()
    {
        // This tween passes no callback, so only the filter tween on the next line drives the
        // chain on to step 7.
        EffectControl.Play_Alpha(lbMono_2.gameObject, 0.7f, 0f, UITweener.Style.Once, null, null);
        EffectControl.Play_Alpha(objFilterYellow, 1f, 1f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP7");
    }
    public void FilterYellow_STEP7()
    {
        // Once the filter is done, the background is darkened and the filter hidden; 0.1 s later
        // ExcuteNextStep calls ShowEffect_Speaker by name.
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetColorDark();

        SetActiveFalse(objFilterYellow);
        NextStep("ShowEffect_Speaker", 0.1f);
    }
    #endregion
    #region Speaker Effect Step

    private void ShowEffect_Speaker()
    {
        objSpeaker.SetActive(true);
        // Two paths branch here: OnComplete runs ReturnSpeakerScale after the 0.3 s grow, leading
        // to the win text, while NextStep starts the after-images 0.1 s in, so both effects
        // overlap.
        objSpeaker.transform.DOScale(1.1f, scaleUpSpeakerTime).OnComplete(ReturnSpeakerScale).SetEase(Ease.InExpo);
        NextStep("ShowSepakerAfterImage", 0.1f);
    }
    public void ShowSepakerAfterImage()
    {
        ShowCircle();

        // Copies are reset to scale 1 before each play; otherwise a second win would tween them
        // from 2 to 2.
        objSpeaker_Big_Copy_Left.transform.localScale = Vector2.one;
        objSpeaker_Big_Copy_Right.transform.localScale = Vector2.one;

        objSpeaker_Big_Copy_Left.transform.DOScale(2, afterImagerEffectTime).SetEase(Ease.InExpo);
        objSpeaker_Big_Copy_Right.transform.DOScale(2, afterImagerEffectTime).SetEase(Ease.InExpo);

        EffectControl.Play_Alpha_From_To(objSpeaker_Big_Copy_Left, afterImagerEffectTime, 1f, 0f, UITweener.Style.Once);
        EffectControl.Play_Alpha_From_To(objSpeaker_Big_Copy_Right, afterImagerEffectTime, 1f, 0f, UITweener.Style.Once);
    }
    public void ReturnSpeakerScale()
    {        
        // Shrinks back to 1 over 0.15 s; its completion is the only route to the win text and end
        // button.
        objSpeaker.transform.DOScale(1, 0.15f).OnComplete(ShowWinTextEffect);
    }

    #endregion
    #region Game Win Text

    public void ShowWinTextEffect()
    {
        // Scenario mode picks the clear sprite, otherwise the victory sprite; PlayWinTextSprite
        // picks the matching prefix with the same flag, so both checks must change together.
        if (GlobalData.IsScenarioMode)
        {
            objWinText.GetComponent<UISprite>().spriteName = "Ingame_Win_Font_Clear_01";
        }
        else
        {
            objWinText.GetComponent<UISprite>().spriteName = "Ingame_Win_Font_Victory_01";
        }
        
        objWinText.SetActive(true);
        // Starts at 1.3 and settles to 1 over 0.5 s with OutBack, which overshoots below 1 before
        // resting, while alpha rises from 0.3 to 1 in the same time.
        objWinText.transform.localScale = new Vector2(1.3f, 1.3f);
        objWinText.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(PlayWinTextSprite);
        EffectControl.Play_Alpha_From_To(objWinText, 0.5f, 0.3f, 1f, UITweener.Style.Once);
    }

    public void PlayWinTextSprite()
    {
        if (GlobalData.IsScenarioMode)
        {
            EffectControl.Play_UISprite_Animation(objWinText, "Ingame_Win_Font_Clear_", 7, false, true, true);
        }
        else
        {
            EffectControl.Play_UISprite_Animation(objWinText, "Ingame_Win_Font_Victory_", 7, false, true, true);
        }

        // Starts the 4 s fallback before the normal fade-in, so after 4 s the button is forced
        // visible and clickable whatever state the fade left it in.
        CheckBtnActiveState();
        SetActiveEndBtn(true);
    }

    #endregion
    #region Utill

    public void ShowCircle()
    {
        EffectControl.Play_Scale(objCicle, 0.4f, 1000f, UITweener.Style.Once);
        // Fades the circle from 1 to 0 over 1 s while it scales and animates.
        EffectControl.Play_Alpha_From_To(objCicle, 1f, 1f, 0f, UITweener.Style.Once);
        EffectControl.Play_UISprite_Animation(objCicle, "Fx_Win_Circle_", 7, false, false, false);
    }
    public void SetGameWinMessageMnono()
    {
        // Text alpha 0 keeps both lines hidden until steps 2 and 3 fade them in; the outline color
        // stays fully opaque.
        lbMono_1.color = new Color32(32, 32, 32, 0);
        lbMono_1.effectColor = new Color32(197, 167, 166, 255);

        lbMono_2.color = new Color32(32, 32, 32, 0);
        lbMono_2.effectColor = new Color32(197, 167, 166, 255);

        if (GlobalData.IsScenarioMode)
        {
            lbMono_1.text = LocalizationDB.Dynamic("시나리오");
            lbMono_2.text = LocalizationDB.Dynamic("클리어");
        }
        else
        {
            lbMono_1.text = LocalizationDB.Dynamic("아..");
            lbMono_2.text = LocalizationDB.Dynamic("혼자남은거 같다..");
        }
    }
    public void SetGameWinMessageNotice()
    {
        lbMono_1.text = LocalizationDB.Dynamic("승자가 결정됐습니다.");
        lbMono_2.text = LocalizationDB.Dynamic("서바이벌게임을 종료합니다...");

        // Same setup as the mono text but in red, also starting at alpha 0, so the same fade steps
        // would reveal it.
        lbMono_1.color = new Color32(255, 32, 32, 0);
        lbMono_1.effectColor = new Color32(197, 167, 166, 255);

        lbMono_2.color = new Color32(255, 32, 32, 0);
        lbMono_2.effectColor = new Color32(197, 167, 166, 255);
    }

    public void SetActiveFalse(GameObject gameobject)
    {
        // Only deactivates an active object; inactive ones are left untouched.
        if (gameobject.activeSelf == true)
        {
            gameobject.SetActive(false);
        }
    }

    private void NextStep(string _nextMethod, float _waitTime)
    {
        StartCoroutine(ExcuteNextStep(_nextMethod, _waitTime));
    }

    IEnumerator ExcuteNextStep(string _nextMethod, float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);

        // Clearing first means the shared delegate never keeps the previous step; NGUI's
        // EventDelegate then calls the named method on this component.
        nextEvent.Clear();
        nextEvent.Set(GetComponent<GameWinEffect>(), _nextMethod);
        nextEvent.Execute();
    }

    private void CheckBtnActiveState()
    {
        StartCoroutine(CheckBtnStatusYN());
    }

    IEnumerator CheckBtnStatusYN()
    {
        yield return new WaitForSeconds(4f);

        // Runs only when the panel is fully shown and the end button has not been pressed yet;
        // otherwise the button is left as the fade made it.
        if (gameObject.GetComponent<UIPanel>().alpha == 1 && !isClickedBtnEnd)
        {
            // 강제로 버튼 활성화
            Debug.Log("[WinEffect] CheckBtnStatusYN ");

            btnConfrim.GetComponent<UISprite>().alpha = 1f;
            btnConfrim.GetComponent<BoxCollider2D>().enabled = true;
            btnConfrim.gameObject.SetActive(true);
        }
    }
    #endregion

    bool isClickedBtnEnd = false;
    public void OnClickEnd()
    {
        // Guards against double taps; only GameWin clears the flag, so the result opens once per
        // win.
        if (isClickedBtnEnd)
        {
            return;
        }
        isClickedBtnEnd = true;

        Debug.Log("OnClickEnd_Win");

        btnConfrim.GetComponent<BoxCollider2D>().enabled = false;
        SoundManager.Instance.PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, SoundTotalSituation.WIN, false);

        // closeAll runs before the result panel opens, so the result panel is not closed with the
        // rest; this panel is closed last.
        Singleton<IngamePanelManager>.inst.closeAll();

        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Ingame_Result>.inst);
        Ingame_Panel<Ingame_Result>.inst.OnResultBasic();
        Singleton<IngamePanelManager>.inst.closePanel(this);

        // 치료 관련 초기화
        SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
    }
}
