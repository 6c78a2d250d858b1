/*
 * iOS push handler that shares the Android handler's server update but adds a three-way
 * registration and a resume hook. RegisterForPush resets isSelectedAgreement, then does one of
 * three things: registers and finishes, marks push enabled and finishes, or registers while a
 * coroutine waits up to two seconds for the flag. OnApplicationPause sets that flag on the first
 * resume of a round and saves push as off through UpdatePushState, which clears isDone until the
 * server replies. The flag ends the coroutine's wait, and the coroutine marks done only if nothing
 * has yet.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;

public class ArchPushHandler_Ios : ArchPushHandler, IPushHandler
{
    #region Global variable
    public bool isDone = false;
    /// <summary>
    /// Set by the first resume after a registration. Each registration clears it for its round.
    /// </summary>
    private bool isSelectedAgreement = false;
    #endregion

    #region State machine
    public bool IsDone()
    {
        return isDone;
    }
    public void Done()
    {
        isDone = true;
    }
    #endregion

    #region Register push
    public bool IsCheckableRestered()
    {
        return false;
    }

    public bool IsRegistered()
    {
        return false;
    }
    #endregion

    public void RegisterForPush()
    {
        // Cleared first, so a resume from an earlier round cannot end this round's wait early.
        isSelectedAgreement = false;
        ArchLogger.Debug("[GameInitializeEntry_Push.ResisterForPush] isCheckableRegistered = {0}", IsCheckableRestered());
        ArchLogger.Debug("[GameInitializeEntry_Push.ResisterForPush] isRegisteredApple = {0}", IsRegistered());
        if (!IsCheckableRestered())
        {
            Singleton<HelpShiftObject>.inst.RegisterForPush();
            Done();
        }
        else if (IsRegistered())
        {
            Singleton<HelpShiftObject>.inst.AddProperty("EnablePush", true);

            Done();
        }
        else
        {
            // The wait starts before the registration call, so the two-second timer already
            // includes that call.
            StartCoroutine(WaitSelectedAgreement(2.0f));
            Singleton<HelpShiftObject>.inst.RegisterForPush();
        }
    }

    private IEnumerator WaitSelectedAgreement(float maxWaitingTime)
    {
        float currentTime = 0.0f;

        // Checked once per frame at end of frame. currentTime accumulates Time.deltaTime, so at 60
        // fps the loop times out after about 120 frames, once the sum passes 2.0.
        while (isSelectedAgreement == false)
        {
            currentTime += Time.deltaTime;
            if (currentTime > maxWaitingTime)
            {
                // 시간 초과
                ArchLogger.Warning("[GameInitializeEntry_Push.WaitSelectedAgreement] wait time out");

                if (IsDone() == false)
                    Done();
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }

        // 푸시 설정이 완료됨.
        ArchLogger.Debug("[GameInitializeEntry_Push.WaitSelectedAgreement] isSelectedAgreement ");

        // Reached once the resume hook has set the flag; that hook has already started the server
        // update.
        if (IsDone() == false)
            Done();
    }

    /// <summary>
    /// Acts only on resume (pause false), and only once per round, because the flag stays set until
    /// the next registration. Push is then saved as off on the server.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        ArchLogger.Debug("[GameInitializeEntry_Push.OnApplicationPause] pause = {0}", pause);

        // 명시적으로 백그라운드로 내렸을 때 판정한다.
        if (pause == false && isSelectedAgreement == false)
        {
            isSelectedAgreement = true;
            var isOn = false;

            ArchLogger.Debug("[GameInitializeEntry_Push.OnApplicationPause] isUserSettingOn = {0}", isOn);

            UpdatePushState(isOn, () => Done());
        }
    }

    public void UpdatePushState(bool isOn, Action callback)
    {
        ArchLogger.Debug("[GameInitializeEntry_Push.ModifyPushState] isOn = {0}", isOn);

        // Cleared synchronously, so IsDone reads false until the server reply or the error popup's
        // close sets it again.
        isDone = false;

        var request = UserApi.modify(
            LobbyResult.user.userNum,
            LobbyResult.user.activeCharacterNum,
            isOn,
            LobbyResult.user.termsAgree,
            LobbyResult.user.bgm,
            LobbyResult.user.soundEffect,
            LobbyResult.user.lastword,
            LobbyResult.user.watchword,
            LobbyResult.user.appLanguageCode,
            LobbyResult.user.tutorialProgress);

        RequestDelegate.request<UserApi.ModifyResult>(request,
            (err, res) =>
            {
                // On error only the popup's close marks done; the callback, the HelpShift property
                // and the cached user are left alone.
                if (err != null)
                {
                    // 에러 팝업 처리
                    PopUpControl.inst.Error(
                        LocalizationDB.Dynamic("알림"),
                        LocalizationDB.Dynamic("푸시 등록에 실패했습니다. 로비 - 설정 - 푸시알림을 통해 변경해주세요."),
                        () => Done());
                    return;
                }

                Singleton<HelpShiftObject>.inst.AddProperty("EnablePush", isOn);

                //유저 정보를 다시 쓴다.
                LobbyResult.SetUser(res.user);

                Done();

                if (callback != null)
                    callback();
            });
    }
}
