using UnityEngine;

namespace Galnefen.Attributes
{
    // Inspector: hides the field while the enum field holds one of the values
    public class HideIfEnumAttribute : PropertyAttribute
    {
        public readonly string enumFieldName;
        public readonly string[] enumValueNames;

        public HideIfEnumAttribute(string enumFieldName, params string[] enumValueNames)
        {
            this.enumFieldName = enumFieldName;
            this.enumValueNames = enumValueNames;
        }
    }
}
