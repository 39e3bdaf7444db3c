/*
 * Named ambience parameters: Climb and Settlement.
 */
namespace BeastBreaker.Data
{
    public enum AmbienceParameter
    {
        Climb,
        Settlement,
    }
}
