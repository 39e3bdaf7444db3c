/*
 * The old and new amounts passed to Resource.onChangeAmount listeners after a change.
 */
namespace BeastBreaker.Resources
{
    public class ResourceChangeRecord
    {
        public int previousAmount;
        public int newAmount;
    }
}
