// Stand-in for Unity.Serialization's user-defined JSON adapters: IJsonAdapter<T> takes over reading/writing values of type T.
using Unity.Serialization.Json;

namespace Unity.Serialization.Json.Adapters
{
    public interface IJsonAdapter
    {
    }

    public interface IJsonAdapter<TValue> : IJsonAdapter
    {
        void Serialize(JsonStringBuffer writer, TValue value);
        TValue Deserialize(SerializedValueView view);
    }
}
