/*
 * Runs the in-game intro overlay: a stretching title label, a fading front label, then top and
 * bottom shades sliding apart, followed by a pulsing waiting message. Start picks the path:
 * scenario mode skips it, a lobby start or a missing socket plays it at once, and otherwise the
 * socket's Ready callback either skips the intro or plays it. FadeOut chains into FadeIn, which
 * loops until Clear sets isEnd, hides everything, notifies the game state and removes this
 * component.
 */
using UnityEngine;
using System.Collections;

public class IntroEffect : MonoBehaviourInstance<IntroEffect>
{
    GameObject shadeTop;
    GameObject shadeBottom;
    GameObject shade;

    UISprite[] EffectObject;
    UILabel labelBack;
    UILabel labelFront;
    GameObject goLabelBack;
    GameObject goLabelFront;

    /// <summary>
    /// Copies of the start positions, moved 2 units per frame by FadeIn and written back to the
    /// shades.
    /// </summary>
    Vector3 shadeTopPosition;
    Vector3 shadeBottomPosition;

    bool isEnd = false;
    bool isPlaying = false;

    int movePointY = 2;
    /// <summary>
    /// Shared alpha for the back label and shade, lowered by 2 per frame from 255 until it rests at
    /// 1 after 127 frames.
    /// </summary>
    byte baseAlpha = 255;

    protected override void _Awake()
    {
        shade = transform.FindChild("Spr_Shade").gameObject;
        shadeTop = transform.FindChild("Spr_BgUp").gameObject;
        shadeBottom = transform.FindChild("Spr_BgDown").gameObject;
        shadeTopPosition = shadeTop.transform.localPosition;
        shadeBottomPosition = shadeBottom.transform.localPosition;

        goLabelBack = transform.FindChild("Label_Back").gameObject;
        goLabelFront = transform.FindChild("Label_Front").gameObject;
        labelBack = goLabelBack.GetComponent<UILabel>();
        labelFront = goLabelFront.GetComponent<UILabel>();

        SetLabel(LocalizationControl.GetTextData(eTextPath_01.Game_Process, eTextPath_02.Intro, "Intro4"));
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }

    private void Start()
    {
        SoundManager.Instance.Init();

        if (GlobalData.IsScenarioMode)
        {
            isPlaying = false;
            return;
        }

        //타이틀에서 이미 소켓 연결답 된 상태.
        if(Ingame_Socket.Instance != null && Ingame_Socket.Instance.IsStartedFromLobby())
        {
            ArchLogger.DebugHighlight("IntroEffect From lobby");
            base.GetComponent<UIPanel>().alpha = 1;
            SoundManager.Instance.PlaySoundFX(SoundFXType.INTRO_BGM);
            StartCoroutine("FadeOut");
        }
        else if (Ingame_Socket.Instance == null)
        {
            WaitOtherPlayers();
        }
        else
        {
            // IsPlaying stays false while waiting on the socket; FadeOut sets it true only if the
            // callback reaches WaitOtherPlayers.
            isPlaying = false;
            Ingame_Socket.Instance.Ready(
                (wasStarted) =>
                {
                    if (wasStarted)
                        Ingame.inst.state.SkipIntro();
                    else
                        WaitOtherPlayers();
                });
        }
    }
    /// <summary>
    /// Stops both named coroutines first, so a repeat call cannot run two FadeOut or FadeIn chains
    /// at once; StopCoroutine by string only stops coroutines started by string, which is how these
    /// are started.
    /// </summary>
    public void WaitOtherPlayers()
    {
        base.GetComponent<UIPanel>().alpha = 1;
        StopCoroutine("FadeOut");
        StopCoroutine("FadeIn");
        StartCoroutine("FadeOut");
    }

    private void SetLabel(string msg)
    {
        labelBack.text = msg;
        labelFront.text = msg;
    }

    IEnumerator FadeOut()
    {
        isPlaying = true;
        SoundManager.Instance.PlaySoundFX(SoundFXType.INTRO_START);
        goLabelBack.SetActive(true);
        // The back label goes from scale (3,0) toward (1,1): i drops 0.12 and j rises 0.06 per
        // frame, giving 17 frames that end near (1.08, 0.96), so the line after snaps it to
        // exactly 1.
        for (float i = 3, j = 0; i >= 1; i -= 0.12f, j += 0.06f)
        {
            goLabelBack.transform.localScale = new Vector3(i, j, 1);
            yield return null;
        }
        goLabelBack.transform.localScale = new Vector3(1, 1, 1);

        goLabelFront.SetActive(true);

        byte bChange = 9;
        float fSize = 1f;

        // Alpha steps 255, 246, … 12 over 28 frames while scale grows to 1.54; the bound of 8 ends
        // the loop at 3, before another subtraction of 9 would wrap the byte to 250.
        for (byte i = 255; i > 8; i -= (byte)(bChange))
        {
            goLabelFront.GetComponent<UILabel>().color = new Color32(255, 255, 255, i);
            goLabelFront.transform.localScale = new Vector3(fSize, fSize, 1);

            fSize += 0.02f;
            yield return null;
        }
        goLabelFront.SetActive(false);
        yield return new WaitForSeconds(0.6f);
        StartCoroutine("FadeIn");
    }
    IEnumerator FadeIn()
    {
        // Each pass moves the shades one frame and restarts itself, until the top shade reaches y
        // 450.
        if (shadeTopPosition.y < 450)
        {
            // The guard keeps the byte from wrapping below 0.
            if (2 <= baseAlpha)
            {
                baseAlpha -= 2;
            }

            shadeTopPosition.y += movePointY;
            shadeBottomPosition.y -= movePointY;
            shadeTop.transform.localPosition = shadeTopPosition;
            shadeBottom.transform.localPosition = shadeBottomPosition;
            goLabelBack.GetComponent<UILabel>().color = new Color32(255, 255, 255, baseAlpha);
            shade.GetComponent<UISprite>().color = new Color32(255, 255, 255, baseAlpha);

            yield return null;
            StartCoroutine("FadeIn");
        }
        else
        {
            SetLabel(LocalizationDB.Dynamic("다른 플레이어들을 기다리고 있습니다."));
            isPlaying = false;

            // In the Observer scene, the ReadyGame call on the basic panel is skipped.
            if (GlobalData.IsLoadedScene(SceneName.Observer) == false)
                Ingame_Panel<Ingame_Basic>.inst.ReadyGame();

            float alpha = 0;
            float targetAlpha = 1;

            while (true)
            {
                if (isEnd)
                {
                    goLabelBack.SetActive(false);
                    yield break; 
                }

                // Lerp at rate deltaTime*3 approaches the target without reaching it, so the 0.05
                // margin decides when to flip; isEnd is checked each frame, so Clear can end the
                // pulse mid-fade.
                while (Mathf.Abs(alpha - targetAlpha) > 0.05f)
                {
                    if (isEnd)
                    {
                        goLabelBack.SetActive(false);
                        yield break;
                    }

                    alpha = Mathf.Lerp(alpha, targetAlpha, Time.deltaTime * 3f);
                    goLabelBack.GetComponent<UILabel>().color = new Color32(255, 255, 255, (byte)(alpha * 255));

                    yield return new WaitForEndOfFrame();
                }

                targetAlpha = targetAlpha > 0f ? 0f : 1f;
                // A target that has just flipped to 0 means the text reached full brightness, so
                // it holds there 0.5 s before fading out.
                if (targetAlpha < 1f)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// fromTitle or scenario mode skips IntroEnd; Destroy(this) removes only this component,
    /// leaving the GameObject and its now hidden children in place.
    /// </summary>
    public void Clear(bool fromTitle)
    {
        ArchLogger.Debug("Clear");
        isPlaying = false;
        isEnd = true;
        StopCoroutine("FadeIn");

        goLabelBack.GetComponent<UILabel>().color = new Color32(255, 255, 255, 0);
        goLabelBack.SetActive(false);
        shade.SetActive(false);
        shadeTop.SetActive(false);
        shadeBottom.SetActive(false);

        if (!GlobalData.IsScenarioMode && !fromTitle)
            Ingame.inst.state.IntroEnd();

        Destroy(this);
    }
}
