/*
 * Android push handler: registering enables push with HelpShift and finishes at once.
 * UpdatePushState saves a new push setting to the server and mirrors it into HelpShift and the
 * cached user. isDone is the state flag callers poll through IsDone; UpdatePushState clears it,
 * and both the error and success paths of the reply set it again.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

public class ArchPushHandler_Android : ArchPushHandler, IPushHandler
{
    public bool isDone = false;

    #region IPushHandler
    public void RegisterForPush()
    {
        Singleton<HelpShiftObject>.inst.RegisterForPush();
        Singleton<HelpShiftObject>.inst.AddProperty("EnablePush", true);
        Done();
    }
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


    public void UpdatePushState(bool isOn, Action callback)
    {
        ArchLogger.Debug("[GameInitializeEntry_Push.ModifyPushState] isOn = {0}", isOn);

        isDone = false;

        // Resends every current user field unchanged except the push flag, which becomes isOn.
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
                // On failure the popup's close marks done, but the callback is not invoked and
                // HelpShift and the cached user stay untouched.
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

                // Done runs before the callback, so the callback already sees IsDone as true.
                Done();

                if (callback != null)
                    callback();
            });
    }
}
