/*
 * Asset describing a companion: its id and names, the texts of its battle and tracking abilities,
 * a sprites prefab reference, and expression names for unlocking and upgrading. The Header
 * attributes only group these fields in the Inspector. [field: SerializeField] lets Unity save the
 * address property's backing field. AvatarData uses instances as list entries and dictionary keys.
 */
using Galnefen.AssetManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    public class CompanionData : ScriptableObject, IAddressable
    {
        public CompanionId id;
        public string displayName;
        public string fullName;

        [Header("Battle")]
        public string battleAbilityName;
        public string battleAbilityDescription;
        public string battleAbilityUpgradedDescription;

        [Header("Tracking")]
        public string trackingAbilityName;
        public string trackingAbilityTarget;
        public string trackingAbilityDescription;

        [Header("Sprites")]
        public AssetReferenceGameObject spritesPrefab;
        public string unlockExpression;
        public string upgradeExpression;

        [field: SerializeField]
        public string address { get; set; }
    }
}
