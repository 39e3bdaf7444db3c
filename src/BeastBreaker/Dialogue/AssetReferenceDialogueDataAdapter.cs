/*
 * Converts AssetReferenceDialogueData to and from a bare JSON string holding its runtime key,
 * instead of serializing the object's fields.
 */
using BeastBreaker.AssetManagement;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;

namespace BeastBreaker.Dialogue
{
    public class AssetReferenceDialogueDataAdapter : IJsonAdapter<AssetReferenceDialogueData>
    {
        public void Serialize(JsonStringBuffer writer, AssetReferenceDialogueData value)
        {
            writer.Write("\"" + (string)value.RuntimeKey + "\"");
        }

        public AssetReferenceDialogueData Deserialize(SerializedValueView view)
        {
            // Reads the value back as a string and rebuilds the reference from that key.
            return new AssetReferenceDialogueData(view.AsStringView().ToString());
        }
    }
}
