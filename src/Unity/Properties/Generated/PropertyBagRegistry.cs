/*
 * Binds nine dialogue data types to their property bags once, when the runtime starts, so
 * Unity.Properties uses these explicit accessors for them instead of building bags by reflection.
 */
using Unity.Properties;
using UnityEngine;

namespace Unity.Properties.Generated
{
    class PropertyBagRegistry
    {
        /// <summary>
        /// AfterAssembliesLoaded runs this before the first scene loads, so the bags are in place
        /// before any code visits these types. Preserve keeps the method from being stripped, since
        /// nothing calls it directly.
        /// </summary>
        [UnityEngine.Scripting.Preserve, RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterAssembliesLoaded)]
        public static void Initialize() {
            // Containers are registered alongside their element types, such as StoryDatabase,
            // DialogueStory and DialogueStoryPhase, so nested visits find a bag at every level.
            PropertyBag.Register<BeastBreaker.Dialogue.GameStateEventDatabase>(new Unity.Properties.Generated.BeastBreaker_Dialogue_GameStateEventDatabase_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.DialogueGameStateEvent>(new Unity.Properties.Generated.BeastBreaker_Dialogue_DialogueGameStateEvent_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.DialogueEvent>(new Unity.Properties.Generated.BeastBreaker_Dialogue_DialogueEvent_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.DialogueCondition>(new Unity.Properties.Generated.BeastBreaker_Dialogue_DialogueCondition_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.ScriptMetadataDatabase>(new Unity.Properties.Generated.BeastBreaker_Dialogue_ScriptMetadataDatabase_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.DialogueScriptMetadata>(new Unity.Properties.Generated.BeastBreaker_Dialogue_DialogueScriptMetadata_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.StoryDatabase>(new Unity.Properties.Generated.BeastBreaker_Dialogue_StoryDatabase_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.DialogueStory>(new Unity.Properties.Generated.BeastBreaker_Dialogue_DialogueStory_PropertyBag());
            PropertyBag.Register<BeastBreaker.Dialogue.DialogueStoryPhase>(new Unity.Properties.Generated.BeastBreaker_Dialogue_DialogueStoryPhase_PropertyBag());
        }
    }
}
