/*
 * Ambience tracks by setting: forest, beach, castle, desert, mountain and swamp.
 */
namespace BeastBreaker.Data
{
    public enum AmbienceTrack
    {
        Forest,
        Beach,
        Castle,
        Desert,
        Mountain,
        Swamp,
    }
}
