// Stand-in for Unity.Properties' Property: a named, typed accessor into a container.
using System;

namespace Unity.Properties
{
    public abstract class Property<TContainer, TValue> : IMemberAccess
    {
        public abstract string Name { get; }
        public abstract bool IsReadOnly { get; }
        public abstract TValue GetValue(ref TContainer container);
        public abstract void SetValue(ref TContainer container, TValue value);

        Type IMemberAccess.ValueType => typeof(TValue);

        void IMemberAccess.SetBoxed(ref object container, object value)
        {
            var c = (TContainer)container;
            SetValue(ref c, (TValue)value);
            container = c;
        }
    }
}
