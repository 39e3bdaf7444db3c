// Stand-in for Unity.Properties' attributes: [GeneratePropertyBag] on a class, [CreateProperty] on a member to include.
using System;

namespace Unity.Properties
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class GeneratePropertyBagAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CreatePropertyAttribute : Attribute
    {
    }
}
