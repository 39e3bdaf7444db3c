// Stand-in for Unity.Properties' ContainerPropertyBag: the properties that generated bags add.
using System.Collections.Generic;

namespace Unity.Properties
{
    public class ContainerPropertyBag<TContainer> : IPropertyBag<TContainer>
    {
        readonly List<IMemberAccess> properties = new List<IMemberAccess>();

        protected void AddProperty<TValue>(Property<TContainer, TValue> property) => properties.Add(property);

        IEnumerable<IMemberAccess> IPropertyBag.Members => properties;
    }
}
