/*
 * Dialogue state kept in the save: one phase number per story id, plus four lists of events sorted
 * by status (completed, active script, frozen script and activated game-state), each event being
 * an int type with a string id.
 */
using System;
using System.Collections.Generic;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveDialogue
    {
        public List<BBSaveStoryProgression> storyProgression = new List<BBSaveStoryProgression>();
        public List<BBSaveDialogueEvent> completedEvents = new List<BBSaveDialogueEvent>();
        public List<BBSaveDialogueEvent> activeScriptEvents = new List<BBSaveDialogueEvent>();
        public List<BBSaveDialogueEvent> frozenScriptEvents = new List<BBSaveDialogueEvent>();
        public List<BBSaveDialogueEvent> activatedGameStateEvents = new List<BBSaveDialogueEvent>();
    }
}
