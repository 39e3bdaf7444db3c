/*
 * Armor set equipment that adds a description and an icon sprite reference.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data.Equipment
{
    public class ArmorSetData : Equipment
    {
        public string description;
        public AssetReferenceSprite icon;
    }
}
