/*
 * Installed trap type with no members, so it carries no data.
 */
namespace BlackSurvival.Model
{
    public class InstalledTrap
    {
    }
}
