/*
 * A notice carrying one field status set.
 */
namespace BlackSurvival.Model
{
    public class FieldStatusNoti
    {
        public FieldStatusSet fieldStatusSet;
    }
}
