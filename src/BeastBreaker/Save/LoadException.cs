/*
 * A plain exception type whose only constructor takes a message.
 */
namespace BeastBreaker.Save
{
    public class LoadException : System.Exception
    {
        public LoadException(string message) : base(message) { }
    }
}
