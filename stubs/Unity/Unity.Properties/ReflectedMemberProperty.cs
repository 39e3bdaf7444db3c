// Stand-in for Unity.Properties' ReflectedMemberProperty: a property backed by a field or C# property, read and written by reflection.
using System.Reflection;

namespace Unity.Properties
{
    public class ReflectedMemberProperty<TContainer, TValue> : Property<TContainer, TValue>
    {
        readonly FieldInfo fieldInfo;
        readonly PropertyInfo propertyInfo;
        readonly string name;

        public ReflectedMemberProperty(FieldInfo info, string name = null)
        {
            fieldInfo = info;
            this.name = name ?? info.Name;
        }

        public ReflectedMemberProperty(PropertyInfo info, string name = null)
        {
            propertyInfo = info;
            this.name = name ?? info.Name;
        }

        public override string Name => name;
        public override bool IsReadOnly => fieldInfo != null ? fieldInfo.IsInitOnly : !propertyInfo.CanWrite;

        public override TValue GetValue(ref TContainer container)
            => (TValue)(fieldInfo != null ? fieldInfo.GetValue(container) : propertyInfo.GetValue(container));

        public override void SetValue(ref TContainer container, TValue value)
        {
            object boxed = container;
            if (fieldInfo != null) fieldInfo.SetValue(boxed, value);
            else propertyInfo.SetValue(boxed, value);
            container = (TContainer)boxed;
        }
    }
}
