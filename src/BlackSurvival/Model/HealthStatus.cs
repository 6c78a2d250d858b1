/*
 * Health grades ordered from NORMAL up to CRITICAL.
 */
namespace BlackSurvival.Model
{
    public enum HealthStatus
    {
        NORMAL,
        SCRATCHED,
        SLIGHT,
        SERIOUS,
        CRITICAL
    }
}
