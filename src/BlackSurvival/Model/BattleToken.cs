/*
 * Holds a battle token string in a single public field.
 */
namespace BlackSurvival.Model
{
    public class BattleToken
    {
        public string token;
    }
}
