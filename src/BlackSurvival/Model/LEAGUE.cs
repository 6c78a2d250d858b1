/*
 * Player league ranks, numbered upward from 1 in this order.
 */
namespace BlackSurvival.Model
{
    public enum LEAGUE
    {
        RAT = 1,
        RABBIT,
        HORSE,
        BUFFALO,
        ELEPHANT,
        FOX,
        HYENA,
        LION
    }
}
