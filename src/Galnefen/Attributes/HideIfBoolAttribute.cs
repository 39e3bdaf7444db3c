using UnityEngine;

namespace Galnefen.Attributes
{
    // Inspector: hides the field while the bool field is true
    public class HideIfBoolAttribute : PropertyAttribute
    {
        public readonly string boolFieldName;

        public HideIfBoolAttribute(string boolFieldName)
        {
            this.boolFieldName = boolFieldName;
        }
    }
}
