using UnityEngine;

namespace Galnefen.Attributes
{
    // Inspector: fills the field from the object's own components
    public class CachedAttribute : PropertyAttribute
    {
        public readonly CacheMode mode;

        public CachedAttribute(CacheMode mode = CacheMode.Required)
        {
            this.mode = mode;
        }
    }
}
