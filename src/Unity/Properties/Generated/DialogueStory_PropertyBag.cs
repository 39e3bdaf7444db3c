/*
 * Exposes DialogueStory to Unity.Properties as an id string and an array of DialogueStoryPhase.
 * The phase list bag is registered just before the array accessor, so visitors can enter each
 * phase and, through that phase's own bag, its arrays.
 */
namespace Unity.Properties.Generated
{
    class BeastBreaker_Dialogue_DialogueStory_PropertyBag : ContainerPropertyBag<global::BeastBreaker.Dialogue.DialogueStory>
    {
        public BeastBreaker_Dialogue_DialogueStory_PropertyBag()
        {
            AddProperty(new id_Property());
            // Lets visitors treat phases as a list; each element is then visited with the
            // DialogueStoryPhase bag.
            Unity.Properties.PropertyBag.RegisterList<global::BeastBreaker.Dialogue.DialogueStory, global::BeastBreaker.Dialogue.DialogueStoryPhase[], global::BeastBreaker.Dialogue.DialogueStoryPhase>();
            AddProperty(new phases_Property());
        }

        /// <summary>
        /// Reads and writes the story's id field directly; no uniqueness or null check happens
        /// here.
        /// </summary>
        class id_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueStory, string>
        {
            public id_Property () : base() {}

            public override string Name { get { return "id"; } }

            public override bool IsReadOnly { get { return false; } }

            public override string GetValue(ref global::BeastBreaker.Dialogue.DialogueStory container) => container.id;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueStory container, string value) => container.id = value;
        }
        /// <summary>
        /// SetValue replaces the whole phases array; per-phase edits go through the array returned
        /// by GetValue.
        /// </summary>
        class phases_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueStory, global::BeastBreaker.Dialogue.DialogueStoryPhase[]>
        {
            public phases_Property () : base() {}

            public override string Name { get { return "phases"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueStoryPhase[] GetValue(ref global::BeastBreaker.Dialogue.DialogueStory container) => container.phases;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueStory container, global::BeastBreaker.Dialogue.DialogueStoryPhase[] value) => container.phases = value;
        }
    }
}
