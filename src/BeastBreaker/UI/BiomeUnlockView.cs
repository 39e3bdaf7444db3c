/*
 * Fills an unlock panel for one biome. It loads the biome's data asset from the address it is
 * given, shows its display name, and then loads the biome's background sprite into the image. The
 * name is set before the second load starts, so it can appear before the picture does.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using UnityEngine;
using UnityEngine.UI;
using Galnefen.Localization;
using System.Threading.Tasks;

namespace BeastBreaker.UI
{
    public class BiomeUnlockView : GenericUnlockView
    {
        public Image image;
        public TextView nameField;

        public override async Task SetData(string biomeAddress)
        {
            var biomeData = await BBAssetManager.I.Load<BiomeData>(biomeAddress, BBAssetGroup.ScriptableObject, "biome data '" + biomeAddress + "' for BiomeUnlockView");

            nameField.SetString(biomeData.displayName);

            image.sprite = await BBAssetManager.I.Load<Sprite>(biomeData.backgroundImage, BBAssetGroup.ScriptableObject, $"{biomeData} background sprite");
        }
    }
}
