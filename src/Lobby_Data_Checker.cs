/*
 * Checks costs against the signed-in user's currencies in LobbyResult, and formats how long a
 * booster has left.
 */
using System;

public class Lobby_Data_Checker : MonoBehaviourInstance<Lobby_Data_Checker>
{
    public bool IsHaveEnoughGem(int need)
    {
        // Having exactly the amount needed counts as enough.
        return LobbyResult.user.gem >= need;
    }

    public bool IsHaveEnoughGold(int need)
    {
        return LobbyResult.user.gold >= need;
    }

    public bool IsHaveEnoughBearPoint(int need)
    {
        return LobbyResult.user.bearPoint >= need;
    }

    /// <summary>
    /// Time left until expirationTime (local time), never below zero.
    /// </summary>
    public string GetBoosterItemRemainTime(DateTime expirationTime)
    {
        TimeSpan remain = expirationTime - DateTime.Now;
        if (remain < TimeSpan.Zero)
            remain = TimeSpan.Zero;
        // Hours come from TotalHours, so a whole day is not split off: 1 day 2 h 5 min 3 s shows
        // as 26, 5 and 3.
        return LocalizationDB.StringFormat("{0}시간 {1}분 {2}초", (int)remain.TotalHours, remain.Minutes, remain.Seconds);
    }
}
