/*
 * Base asset for weapons and armor sets. GetDisplayName appends a plus sign for upgraded items, so
 * Hammer becomes Hammer+, and returns the plain name otherwise.
 */
using Galnefen.AssetManagement;
using UnityEngine;

namespace BeastBreaker.Data.Equipment
{
    public abstract class Equipment : ScriptableObject, IAddressable
    {
        public string displayName;

        [field: SerializeField]
        public string address { get; set; }

        public string GetDisplayName(bool isUpgraded)
        {
            return isUpgraded ? displayName + "+" : displayName;
        }
    }
}
