/*
 * Advances every story whose current phase is complete, repeating whole passes until one advances
 * nothing, and returns the ids that moved. A phase counts as complete when all its required events
 * are in completedEvents and its conditions hold. The isEvaluatingStoryPhases flag turns a nested
 * call into a no-op.
 */
using System.Collections.Generic;
using System.Linq;

namespace BeastBreaker.Dialogue
{
    public partial class DialogueManager
    {
        private bool isEvaluatingStoryPhases;

        // Setting up a phase can freeze events, which evaluates again: the outer pass picks up any change
        private List<string> EvaluateStoryPhases()
        {
            List<string> advancedStories = new List<string>();
            if (isEvaluatingStoryPhases)
                return advancedStories;

            isEvaluatingStoryPhases = true;
            try
            {
                bool advanced;
                do
                {
                    advanced = false;
                    // ToList copies the keys, so changes to storyDatabase during the pass do not
                    // break the loop.
                    foreach (string id in storyDatabase.keys.ToList())
                    {
                        DialogueStoryPhase phase = GetStoryPhase(id);
                        if (phase == null || !IsStoryPhaseComplete(phase))
                            continue;

                        DialogueStoryPhase next = AdvanceStory(id);
                        // An id is listed once, even if it moves through several phases in one
                        // call.
                        if (!advancedStories.Contains(id))
                            advancedStories.Add(id);
                        advanced = true;

                        // With no next phase nothing is set up, but the story still counts as
                        // advanced.
                        if (next != null)
                            SetupStoryPhase(next);
                    }
                } while (advanced);
            }
            finally
            {
                // Resets the flag even when setup throws, so later evaluations are not blocked.
                isEvaluatingStoryPhases = false;
            }

            return advancedStories;
        }

        private bool IsStoryPhaseComplete(DialogueStoryPhase phase)
        {
            // A null list of events counts as met, and so does an empty one, since All over no
            // items is true.
            return (phase.requiredEvents == null || phase.requiredEvents.All(x => completedEvents.Contains(x)))
                   && AreConditionsFulfilled(phase.conditions);
        }
    }
}
