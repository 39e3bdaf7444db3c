/*
 * Asset describing a biome: its type, display name, background sprite reference and music track.
 * [field: SerializeField] saves the address property's backing field with the asset.
 */
using Galnefen.AssetManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Data
{
    public class BiomeData : ScriptableObject, IAddressable
    {
        public BiomeType biome;
        public string displayName;
        public AssetReferenceSprite backgroundImage;
        public MusicTrack musicTrack;

        [field: SerializeField]
        public string address { get; set; }
    }
}
