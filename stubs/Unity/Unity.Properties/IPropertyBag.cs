// Stand-in for Unity.Properties' IPropertyBag: a bag of named properties; `Members` gives untyped access for the JSON reader.
using System.Collections.Generic;

namespace Unity.Properties
{
    public interface IPropertyBag
    {
        internal IEnumerable<IMemberAccess> Members { get; }
    }

    public interface IPropertyBag<TContainer> : IPropertyBag
    {
    }

    internal interface IMemberAccess
    {
        string Name { get; }
        System.Type ValueType { get; }
        void SetBoxed(ref object container, object value);
    }
}
