/*
 * A plain exception type whose only constructor takes a message.
 */
namespace BeastBreaker.Save
{
    public class SaveException : System.Exception
    {
        public SaveException(string message) : base(message) { }
    }
}
