/*
 * Spark asset with a display name and a full icon sprite reference; AvatarSparkData uses these as
 * inventory keys.
 */
using Galnefen.AssetManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    public class SparkData : ScriptableObject, IAddressable
    {
        public string displayName;
        public AssetReferenceSprite iconFull;

        [field: SerializeField]
        public string address { get; set; }
    }
}
