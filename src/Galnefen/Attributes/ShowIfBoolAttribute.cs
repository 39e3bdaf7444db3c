using UnityEngine;

namespace Galnefen.Attributes
{
    // Inspector: shows the field only while the bool field is true
    public class ShowIfBoolAttribute : PropertyAttribute
    {
        public readonly string boolFieldName;

        public ShowIfBoolAttribute(string boolFieldName)
        {
            this.boolFieldName = boolFieldName;
        }
    }
}
