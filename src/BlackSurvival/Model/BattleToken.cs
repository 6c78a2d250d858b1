namespace BlackSurvival.Model
{
    public class BattleToken
    {
    }
}
