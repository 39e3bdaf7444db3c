using UnityEngine;

namespace Galnefen.Attributes
{
    // Inspector: shows the field only while the enum field holds one of the values
    public class ShowIfEnumAttribute : PropertyAttribute
    {
        public readonly string enumFieldName;
        public readonly string[] enumValueNames;

        public ShowIfEnumAttribute(string enumFieldName, params string[] enumValueNames)
        {
            this.enumFieldName = enumFieldName;
            this.enumValueNames = enumValueNames;
        }
    }
}
