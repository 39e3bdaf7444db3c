namespace BeastBreaker.Dialogue
{
    // Each name is the child object shown under the overlay view's effects collection
    public enum DialogueOverlayId
    {
        Letter,
        Map,
        Flashback,
        Blackout,
    }
}
