/*
 * The explicit values 0 to 3 stay fixed even if the members are reordered.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueSideOfScreen
    {
        None = 0,
        Left = 1,
        Right = 2,
        Auto = 3,
    }
}
