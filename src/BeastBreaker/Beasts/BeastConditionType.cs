/*
 * Kinds of condition a beast can be under; NONE is first, so it is the default value.
 */
namespace BeastBreaker.Beasts
{
    public enum BeastConditionType
    {
        NONE,
        Anger,
        Fear,
        Slow,
        Stun,
        Weaken
    }
}
