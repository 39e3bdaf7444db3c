/*
 * Three modes, Required, Optional and DontUpdate, passed to CachedAttribute.
 */
namespace Galnefen.Attributes
{
    public enum CacheMode
    {
        Required,
        Optional,
        DontUpdate
    }
}
