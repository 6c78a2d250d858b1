/*
 * Holds a match-making answer: the battle token and the chat restriction flag.
 */
using BlackSurvival.Model;

public static class MatchMakingApi
{
    public class MatchMakingResult
    {
        public BattleToken battleToken;
        public bool isChatRestricted;
    }
}
