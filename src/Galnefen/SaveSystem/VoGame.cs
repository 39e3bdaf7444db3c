/*
 * Lists the games a save can belong to; there is one member.
 */
namespace Galnefen.SaveSystem
{
    public enum VoGame
    {
        BEAST_BREAKER,
    }
}
