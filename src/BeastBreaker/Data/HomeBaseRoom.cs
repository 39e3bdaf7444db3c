/*
 * Home base rooms; AvatarData keeps a music level for each, starting at zero.
 */
namespace BeastBreaker.Data
{
    public enum HomeBaseRoom
    {
        CELLAR,
        HEARTH,
        KITCHEN,
        WORKSHOP
    }
}
