/*
 * Asset that lists upgrade recipes, each pairing an equipment reference with spark costs. Init
 * requests every referenced equipment and spark asset through the asset manager in the SceneLong
 * group, and the load callbacks fill the non-serialized fields. FindMatch compares against those
 * loaded equipment instances, so it cannot match a recipe whose callback has not run yet.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Shared
{
    [CreateAssetMenu(menuName = "Beast Breaker/Upgrade Recipes")]
    public class UpgradeRecipes : ScriptableObject
    {
        [Serializable]
        public class Recipe
        {
            public SparkCost[] sparkCosts;
            
            public AssetReferenceEquipment equipmentRef;
            /// <summary>
            /// This runtime-only field is left out of the saved asset data and is filled by Init.
            /// </summary>
            [NonSerialized] public Equipment equipment;
        }
        
        [Serializable]
        public class SparkCost
        {
            public AssetReferenceSparkData sparkRef;
            public int amount;
            
            [NonSerialized] public SparkData spark;
        }
    
        public TextAsset csvSource;
        public Recipe[] recipes;

        public void Init()
        {
            foreach (Recipe recipe in recipes)
            {
                BBAssetManager.I.Load(recipe.equipmentRef, (Equipment asset) =>
                {
                    recipe.equipment = asset;
                },
                    BBAssetGroup.SceneLong, 
                    $"equipment data for recipe in \"{name}\" upgrade recipes");

                foreach (SparkCost sparkCost in recipe.sparkCosts)
                {
                    BBAssetManager.I.Load(sparkCost.sparkRef, (SparkData asset) =>
                    {
                        sparkCost.spark = asset;
                    },
                        BBAssetGroup.SceneLong, 
                        $"spark data for recipe cost in \"{name}\" upgrade recipes");
                }
            }
        }
    
        public Recipe FindMatch(Equipment baseEquipment)
        {
            // Returns the first recipe whose loaded equipment equals the argument, or null if none
            // does.
            return recipes.FirstOrDefault(x => x.equipment == baseEquipment);
        }
    }
}
