/*
 * Three beast stats as an enum; Strength is the zero default.
 */
namespace BeastBreaker.Shared
{
    public enum BeastStat
    {
        Strength,
        Defense,
        Aggro,
    }
}
