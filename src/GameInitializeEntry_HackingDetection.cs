/*
 * When ArchHackProcessDetector.check reports a file path, the step reports it to the server and
 * the event log and shows an error popup whose callback calls Done; otherwise it calls Done at
 * once.
 */
using UnityEngine;

public class GameInitializeEntry_HackingDetection : GameInitializeEntryBase
{
    public GameInitializeEntry_HackingDetection() : base()
    {
    }

    public override void Start()
    {
        string filePath = string.Empty;

        if (ArchHackProcessDetector.check(out filePath))
        {
            var req = UserApi.usehack(LobbyResult.user.userNum, filePath);
            // The callback is null, so the result is never awaited.
            RequestDelegate.request<UserApi.usehackResult>(req, null);

            Singleton<EventLogger>.inst.LogAbuse(filePath, "title");
            PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), ArchHackProcessDetector.popupMessage, () => Done());
        }
        else
        {
            Done();
        }
    }
}
