/*
 * A two-way result: FAIL or SUCCESS.
 */
namespace BlackSurvival.Model
{
    public enum HackResult
    {
        FAIL,
        SUCCESS
    }
}
