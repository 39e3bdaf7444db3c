/*
 * Shared enums: end conditions, with None as default, and the three sound buses.
 */
namespace BeastBreaker
{
    public enum EndCondition
    {
        None,
        PlayerQuit,
        AvatarDied,
        BeastFlee,
        BeastDefeated,
    }

    public enum SoundBus
    {
        Master,
        Music,
        Sfx,
    }
}
