/*
 * A typed Addressables reference that accepts only Equipment assets in serialized fields.
 */
using System;
using BeastBreaker.Data.Equipment;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.AssetManagement
{
    [Serializable]
    public class AssetReferenceEquipment : AssetReferenceT<Equipment>
    {
        public AssetReferenceEquipment(string guid) : base(guid)
        {
        }
    }
}
