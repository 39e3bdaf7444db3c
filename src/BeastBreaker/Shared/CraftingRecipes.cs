/*
 * Defines crafting recipes as groups of spark data that produce one piece of equipment, stored in
 * a ScriptableObject asset. Each Recipe keeps serialized asset references plus runtime-only loaded
 * objects. Init loads whatever is still missing, all at once, and must finish before CanAfford or
 * FindMatch read the loaded spark lists. FindMatch looks up a recipe from the sparks a player has
 * chosen, and CanAfford checks a recipe against the avatar's spark counts.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Shared
{
    [Serializable]
    public class Recipe
    {
        public AssetReferenceSparkData[] sparkReferences;
        public AssetReferenceEquipment equipmentReference;

        /// <summary>
        /// These fields are excluded from serialization, so they are rebuilt by
        /// CraftingRecipes.Init rather than saved with the asset.
        /// </summary>
        [NonSerialized] public List<SparkData> sparks;
        [NonSerialized] public Equipment equipment;

        public bool isLoaded => equipment != null && sparks != null;

        /// <summary>
        /// Counts how many times each spark appears in the recipe, then requires the avatar to hold
        /// at least that many. A recipe listing the same spark twice needs a count of 2 for it, not
        /// 1.
        /// </summary>
        public bool CanAfford( AvatarSparkData avatarSparkData )
        {
            Dictionary<SparkData, int> sparkNeeds = new Dictionary<SparkData, int>();
            foreach( SparkData sparkData in sparks ) {
                if( !sparkNeeds.ContainsKey( sparkData ) ) {
                    sparkNeeds[sparkData] = 0;
                }
                sparkNeeds[sparkData]++;
            }

            foreach( KeyValuePair<SparkData, int> need in sparkNeeds ) {
                if( avatarSparkData.GetSparkCount( need.Key ) < need.Value ) {
                    return false;
                }
            }

            return true;
        }
    }

    [CreateAssetMenu( menuName = "Beast Breaker/Crafting Recipes", order = 0 )]
    public class CraftingRecipes : ScriptableObject
    {
        public TextAsset csvSource;
        public Recipe[] recipes;

        public async Task Init()
        {
            List<Task> tasks = new List<Task>();

            for( int i = 0; i < recipes.Length; i++ ) {
                Recipe recipe = recipes[i];

                // Only parts that are still null are queued, so a repeated Init does not reload
                // recipes that are already loaded.
                if( recipe.sparks == null ) {
                    tasks.Add( LoadSparks( recipe, i ) );
                }

                if( recipe.equipment == null ) {
                    tasks.Add( LoadEquipment( recipe, i ) );
                }
            }

            await Task.WhenAll( tasks );
        }

        private async Task LoadSparks( Recipe recipe, int index )
        {
            recipe.sparks = new List<SparkData>();

            List<Task<SparkData>> sparkTasks = new List<Task<SparkData>>();
            foreach( AssetReferenceSparkData sparkRef in recipe.sparkReferences ) {
                sparkTasks.Add( BBAssetManager.I.Load<SparkData>( sparkRef, BBAssetGroup.Data, $"spark data for recipe at index {index} in \"{name}\" crafting recipes" ) );
            }

            // Results are appended only after every load finishes and in reference order, so
            // sparks lines up index for index with sparkReferences.
            await Task.WhenAll( sparkTasks );

            foreach( Task<SparkData> task in sparkTasks ) {
                recipe.sparks.Add( task.Result );
            }
        }

        private async Task LoadEquipment( Recipe recipe, int index )
        {
            recipe.equipment = await BBAssetManager.I.Load<Equipment>( recipe.equipmentReference, BBAssetGroup.Data, $"equipment data for recipe at index {index} in \"{name}\" crafting recipes" );
        }

        /// <summary>
        /// Null entries among the chosen sparks are ignored and duplicates collapse in the set, so
        /// the comparison is on distinct sparks: one spark A matches a recipe listing A twice. The
        /// set is rebuilt for each recipe, and the first match is returned, or null.
        /// </summary>
        public Recipe FindMatch( params SparkData[] sparks )
        {
            HashSet<SparkData> set = new HashSet<SparkData>();
            return recipes.FirstOrDefault( ( x ) => {
                set.Clear();

                for( int i = 0; i < sparks.Length; i++ ) {
                    if( sparks[i] == null ) {
                        continue;
                    }

                    set.Add( sparks[i] );
                }

                return set.SetEquals( x.sparks );
            } );
        }
    }
}
