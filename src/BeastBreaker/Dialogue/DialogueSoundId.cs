/*
 * Named dialogue sounds, numbered in declared order from Roar at zero.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueSoundId
    {
        Roar,
        Stomp,
        Anvil,
        AlchemillaRecording,
        Cannon,
        Collapse,
        BushRustle,
        Earthquake,
        Splash,
    }
}
