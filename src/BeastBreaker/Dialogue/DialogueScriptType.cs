/*
 * Two script kinds, React and Convo; React is the zero default.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueScriptType
    {
        React,
        Convo,
    }
}
