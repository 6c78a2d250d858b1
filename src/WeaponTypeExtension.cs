/*
 * Maps each weapon type to a display name through LocalizationDB.Dynamic, with an empty string for
 * any type not listed, and to an icon name.
 */
using BlackSurvival.Model;

public static class WeaponTypeExtension
{
    public static string GetName(this WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.BLADE:
                return LocalizationDB.Dynamic("베기");
            case WeaponType.BOW:
                return LocalizationDB.Dynamic("활");
            case WeaponType.BLUNT:
                return LocalizationDB.Dynamic("둔기");
            case WeaponType.GUN:
                return LocalizationDB.Dynamic("총");
            case WeaponType.STAB:
                return LocalizationDB.Dynamic("찌르기");
            case WeaponType.PUNCH:
                return LocalizationDB.Dynamic("주먹");
            case WeaponType.THROW:
                return LocalizationDB.Dynamic("투척");
            case WeaponType.BLADE_STAB:
                return LocalizationDB.Dynamic("베기/찌르기");
            default:
                return string.Empty;
        }
    }

    public static string GetIconName(this WeaponType weaponType)
    {
        // Uses the member's name, so BLADE_STAB gives Ingame_Main_Icon_Weapon_BLADE_STAB, and
        // renaming a member changes the icon name asked for.
        return "Ingame_Main_Icon_Weapon_" + weaponType;
    }
}
