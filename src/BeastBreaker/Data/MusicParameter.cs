/*
 * Named music parameters, numbered in declared order from Arcane at zero.
 */
namespace BeastBreaker.Data
{
    public enum MusicParameter
    {
        Arcane,
        Shard,
        Forge,
        Growth,
        Dining,
        ForgeHome,
        Hearth,
        Kitchen,
    }
}
