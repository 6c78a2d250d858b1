/*
 * Plain data record of one player's account, filled from server replies: profile and settings,
 * currencies, booster counters and league.
 */
using BlackSurvival.Model;

public class User
{
    public long userNum;
    public string nickname;
    public long activeCharacterNum;
    public bool receivePushMsg;
    public bool termsAgree;
    public bool bgm;
    public bool soundEffect;
    public string lastword;
    public string watchword;
    public string appLanguageCode;
    public int tutorialProgress;
    public LEAGUE league;
    public int gem;
    public int gold;
    public int bearPoint;
    public int activatedPotentialSkillId;
    public int goldBoosterRemainCount;
    public int goldBoostTimerRemainSeconds;
    public int leagueRankBoosterRemainCount;
    public int leagueRankBoostTimerRemainSeconds;
    public int freeReviveRemainSeconds;
    public bool isAssigningLeague;
    public int carnivorousTenPlay;

    public bool IsCarnivorousLeague()
    {
        // Compares the underlying enum values, so every league declared after HYENA counts, and
        // reordering LEAGUE changes the answer.
        return league > LEAGUE.HYENA;
    }
}
