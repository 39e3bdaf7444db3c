/*
 * A typed Addressables reference that accepts only SparkData assets in serialized fields.
 */
using System;
using BeastBreaker.Data;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceSparkData : AssetReferenceT<SparkData>
    {
        public AssetReferenceSparkData(string guid) : base(guid)
        {
        }
    }
}
