namespace BeastBreaker.Dialogue
{
    /// <summary>
    /// Describes all of the types of conditions available in a <see cref="DialogueCondition"/>. Each type warrants its
    /// own form of custom UI and editor layout.
    /// </summary>
    public enum DialogueConditionType
    {
        /// <summary>
        /// Checks if a named story currently exists.
        /// </summary>
        Story,
        
        /// <summary>
        /// Checks if the player has just performed an expedition in a given biome.
        /// </summary>
        Biome,

        /// <summary>
        /// Is used to force a piece of dialogue onto the player.
        /// </summary>
        Flag,
        
        /// <summary>
        /// Checks if the player has discovered a clue about the given beast type.
        /// </summary>
        Clue,
        
        /// <summary>
        /// Checks if the player has discovered a given biome.
        /// </summary>
        OnQuest,
        
        /// <summary>
        /// Checks if the player has not discovered a given biome.
        /// </summary>
        NotOnQuest,
        
        /// <summary>
        /// Checks if a companion is grounded at home base.
        /// </summary>
        ActiveCompanion,
        
        /// <summary>
        /// Checks if a companion can accompany the player on an expedition.
        /// </summary>
        CharacterAvailable,
        
        /// <summary>
        /// Checks if a given story has progressed past the penultimate phase (they won!)
        /// </summary>
        StoryComplete,
        
        /// <summary>
        /// Checks if a given story has progressed past the last phase (they didn't win)
        /// </summary>
        StoryIncomplete,
        
        /// <summary>
        /// Checks if the end result of a battle was at least this victorious.
        /// </summary>
        MinRenown,
        
        /// <summary>
        /// Checks if the player is currently transversing the given biome.
        /// </summary>
        InBiome,

        /// <summary>
        /// Checks if there are no dialogues available for a given companion that are targeted towards the homebase.
        /// </summary>
        NoHomebaseDialoguesAvailable,
    }
}
