// Stand-in for FMODUnity.EventRefAttribute: marks a string field holding an FMOD event path.
namespace FMODUnity
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class EventRefAttribute : System.Attribute
    {
    }
}
