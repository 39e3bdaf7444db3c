// Stand-in for Unity.Properties' PropertyBag registry: bags by container type, read back by the JSON reader.
using System;
using System.Collections.Generic;

namespace Unity.Properties
{
    public static class PropertyBag
    {
        static readonly Dictionary<Type, IPropertyBag> bags = new Dictionary<Type, IPropertyBag>();

        public static void Register<TContainer>(IPropertyBag<TContainer> propertyBag) => bags[typeof(TContainer)] = propertyBag;

        public static IPropertyBag GetPropertyBag(Type type) => bags.TryGetValue(type, out var bag) ? bag : null;

        // Lists, arrays and dictionaries need no bag here: the JSON reader walks them itself (in Unity these calls serve AOT).
        public static void RegisterList<TContainer, TList, TElement>() where TList : IList<TElement> { }
        public static void RegisterDictionary<TContainer, TDictionary, TKey, TValue>() where TDictionary : IDictionary<TKey, TValue> { }
    }
}
