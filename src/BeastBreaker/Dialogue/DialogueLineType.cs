/*
 * Kinds of dialogue line: speaking, moving on or off screen, changing expression, and effects.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueLineType
    {
        Speak,
        MoveOnScreen,
        MoveOffScreen,
        ChangeExpression,
        Effect,
    }
}
