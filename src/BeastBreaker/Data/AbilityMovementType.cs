/*
 * How an ability moves when used: not at all, with the avatar, or as a projectile.
 */
namespace BeastBreaker.Data
{
    public enum AbilityMovementType
    {
        None,
        Avatar,
        Projectile
    }
}
