/*
 * The four stances a field character can take.
 */
namespace BlackSurvival.Model
{
    public enum CharacterStance
    {
        ATTACK,
        HIDE,
        NORMAL,
        SEARCH
    }
}
