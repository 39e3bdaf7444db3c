/*
 * Snail charm asset with a display name and address; it does not derive from Equipment.
 */
using Galnefen.AssetManagement;
using UnityEngine;

namespace BeastBreaker.Data
{
    public class SnailCharmData : ScriptableObject, IAddressable
    {
        public string displayName;

        [field: SerializeField]
        public string address { get; set; }
    }
}
