/*
 * Weapon categories; None is zero, the default of any unset WeaponType field.
 */
namespace BeastBreaker.Data
{
    public enum WeaponType
    {
        None,
        Hammer,
        Spear,
        Bow,
        Gauntlets
    }
}
