/*
 * Exposes DialogueStoryPhase to Unity.Properties as four array properties: a DialogueCondition
 * array and three DialogueEvent arrays named requiredEvents, activeEvents and deactivatedEvents.
 * Before each array accessor, the constructor registers a list bag for that array type so visitors
 * can walk it element by element. Accessors read and write the container's fields directly through
 * a ref, returning the arrays themselves rather than copies.
 */
using BeastBreaker.Dialogue;

namespace Unity.Properties.Generated
{
    class BeastBreaker_Dialogue_DialogueStoryPhase_PropertyBag : ContainerPropertyBag<global::BeastBreaker.Dialogue.DialogueStoryPhase>
    {
        /// <summary>
        /// Each RegisterList call precedes the AddProperty for the array it covers, keeping
        /// registration and property order paired.
        /// </summary>
        public BeastBreaker_Dialogue_DialogueStoryPhase_PropertyBag()
        {
            Unity.Properties.PropertyBag.RegisterList<global::BeastBreaker.Dialogue.DialogueStoryPhase, DialogueCondition[], DialogueCondition>();
            AddProperty(new conditions_Property());
            // All three event arrays share the type pair DialogueEvent[] and DialogueEvent, so
            // these three registrations name the same list type for this container.
            Unity.Properties.PropertyBag.RegisterList<DialogueStoryPhase, DialogueEvent[], DialogueEvent>();
            AddProperty(new requiredEvents_Property());
            Unity.Properties.PropertyBag.RegisterList<DialogueStoryPhase, DialogueEvent[], DialogueEvent>();
            AddProperty(new activeEvents_Property());
            Unity.Properties.PropertyBag.RegisterList<DialogueStoryPhase, DialogueEvent[], DialogueEvent>();
            AddProperty(new deactivatedEvents_Property());
        }

        /// <summary>
        /// Uses the same DialogueCondition array type that DialogueScriptMetadata exposes, with its
        /// own registration call above.
        /// </summary>
        class conditions_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueStoryPhase, global::BeastBreaker.Dialogue.DialogueCondition[]>
        {
            public conditions_Property () : base() {}

            public override string Name { get { return "conditions"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueCondition[] GetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container) => container.conditions;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container, global::BeastBreaker.Dialogue.DialogueCondition[] value) => container.conditions = value;
        }
        /// <summary>
        /// GetValue returns the live array, so element edits made through it are visible on the
        /// phase; a null field comes back as null.
        /// </summary>
        class requiredEvents_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueStoryPhase, global::BeastBreaker.Dialogue.DialogueEvent[]>
        {
            public requiredEvents_Property () : base() {}

            public override string Name { get { return "requiredEvents"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueEvent[] GetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container) => container.requiredEvents;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container, global::BeastBreaker.Dialogue.DialogueEvent[] value) => container.requiredEvents = value;
        }
        /// <summary>
        /// Same shape as requiredEvents; only the Name key and the backing field differ.
        /// </summary>
        class activeEvents_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueStoryPhase, global::BeastBreaker.Dialogue.DialogueEvent[]>
        {
            public activeEvents_Property () : base() {}

            public override string Name { get { return "activeEvents"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueEvent[] GetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container) => container.activeEvents;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container, global::BeastBreaker.Dialogue.DialogueEvent[] value) => container.activeEvents = value;
        }
        /// <summary>
        /// Added last, so visitors reach deactivatedEvents after the other three arrays.
        /// </summary>
        class deactivatedEvents_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueStoryPhase, global::BeastBreaker.Dialogue.DialogueEvent[]>
        {
            public deactivatedEvents_Property () : base() {}

            public override string Name { get { return "deactivatedEvents"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueEvent[] GetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container) => container.deactivatedEvents;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueStoryPhase container, global::BeastBreaker.Dialogue.DialogueEvent[] value) => container.deactivatedEvents = value;
        }
    }
}
