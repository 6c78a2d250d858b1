/*
 * Radar grade of an item; only NONE is named.
 */
namespace BlackSurvival.Model
{
    public enum RadarGrade
    {
        NONE
    }
}
