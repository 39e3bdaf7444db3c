/*
 * Backdrop choices for dialogue; None, the first member, is the zero default.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueBackground
    {
        None,
        Outside,
        Hearth,
        Workshop,
        Kitchen,
        Cellar,
        Forest,
        Swamp,
        Beach,
        Desert,
        Mountains,
        Castle,
    }
}
