/*
 * Static store of lobby state, read directly by lobby panels and request code. SetUser replaces
 * the user and copies the league, play-count and booster timers out of it. Most other fields are
 * set one by one from outside.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

/// <summary>
/// What the lobby knows of the signed-in user and the last server answer.
/// </summary>
public static class LobbyResult
{
    /// <summary>
    /// Starts as an empty User, so reads made before the first SetUser find a User object rather
    /// than null.
    /// </summary>
    public static User user = new User();
    public static List<Notice> promotionNoticeList = new List<Notice>();
    public static List<TaskSummary> taskSummaries = new List<TaskSummary>();
    public static List<UserPotentialSkill> userPotentialList = new List<UserPotentialSkill>();
    public static List<Character> charList;
    public static Character selectedChar;
    public static Character enterChar;
    public static int resultCode;
    public static string serverErrorMsg;
    public static string newestAppVer;
    public static int helpshiftNotiCount;
    public static bool isAssigningLeague;
    public static int carnivorousTenPlay;
    public static DateTime goldBoosterExpirationTime;
    public static DateTime leagueRankBoosterExpirationTime;
    public static DateTime freeReviveExpirationTime;

    public static void SetUser(User newUser)
    {
        user = newUser;
        isAssigningLeague = newUser.isAssigningLeague;
        carnivorousTenPlay = newUser.carnivorousTenPlay;
        // Must run after user is replaced, because the expiry times are computed from the new
        // user's remaining seconds.
        SetBoosterItemExpirationTime();
    }

    public static void SetBoosterItemExpirationTime()
    {
        // Remaining seconds become absolute local times at the moment of the call. For example,
        // 3600 seconds left when the clock reads 10:00 gives an expiry of 11:00.
        goldBoosterExpirationTime = DateTime.Now.AddSeconds(user.goldBoostTimerRemainSeconds);
        leagueRankBoosterExpirationTime = DateTime.Now.AddSeconds(user.leagueRankBoostTimerRemainSeconds);
        freeReviveExpirationTime = DateTime.Now.AddSeconds(user.freeReviveRemainSeconds);
    }

    public static void SetSelctedCharacter(Character character)
    {
        selectedChar = character;
    }

    public static void SetEnterCharacterFromServer(Character character)
    {
        enterChar = character;
    }
}
