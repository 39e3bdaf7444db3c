/*
 * Dialogue line effects; PlayMusic and ShowOverlay are aliases that share the values of StartMusic
 * and SetOverlay.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueEffectType
    {
        None,
        Shake,
        SmallShake,
        LongShake,
        SetOverlay,
        ClearOverlay,
        StartMusic,
        EndMusic,
        QuietMusic,
        PlaySound,

        PlayMusic = StartMusic,
        ShowOverlay = SetOverlay,
    }
}
