/*
 * ScriptableObject for a beast's base stats and per-level stat gains, together with the
 * Addressables address it is stored under.
 */
using Galnefen.AssetManagement;
using UnityEngine;

namespace BeastBreaker.Beasts
{
    public class BeastIdentity : ScriptableObject, IAddressable
    {
        public bool lowRamException;

        [Header("Base Stats")]
        public int baseStr;
        public int baseDef;
        public int baseAgg;

        [Header("Per Level")]
        public float strPerLevel;
        public float defPerLevel;
        public float aggPerLevel;

        /// <summary>
        /// The attribute serializes the auto-property's backing field, so the address is saved with
        /// the asset; FillCatalog sets it through the public setter.
        /// </summary>
        [field: SerializeField]
        public string address { get; set; }
    }
}
