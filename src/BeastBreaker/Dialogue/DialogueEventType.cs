namespace BeastBreaker.Dialogue
{
    /// <summary>
    /// Represents the type of event that can be invoked by a dialogue pipeline.
    /// </summary>
    public enum DialogueEventType
    {
        /// <summary>
        /// Specifies that in the current event pipeline, there is a reference to further story that can take place.
        /// </summary>
        Script,
        
        /// <summary>
        /// Represents quest acquisition as a key action that the player can take at home base.
        /// </summary>
        Quest,
        
        /// <summary>
        /// When invoked, ensures that a companion portrait will be visible on the dialogue.
        /// </summary>
        ShowCharacter,
        
        /// <summary>
        /// When invoked, ensures that a companion portrait will be hidden on the dialogue.
        /// </summary>
        HideCharacter,
        /// <summary>
        /// When invoked, ensures the vigor is set to 0
        /// </summary>
        UnequipWeapons,
        /// <summary>
        /// When invoked, disables a button from the home base
        /// </summary>
        DisableButton,
        /// <summary>
        /// When invoked, disables all dialogue events in this pipeline.
        /// </summary>
        FreezeAllEvents,
        /// <summary>
        /// When invoked, enables all dialogue events in this pipeline.
        /// </summary>
        UnfreezeAllEvents,
    }
}
