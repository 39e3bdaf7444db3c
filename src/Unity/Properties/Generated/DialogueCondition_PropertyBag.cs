/*
 * Describes DialogueCondition to Unity.Properties visitors as three named, writable fields: its
 * condition type, an id string and an int value. The constructor adds one accessor per field, and
 * visitors walk them in that order. Each accessor reads and writes the field directly through a
 * ref to the container.
 */
namespace Unity.Properties.Generated
{
    class BeastBreaker_Dialogue_DialogueCondition_PropertyBag : ContainerPropertyBag<global::BeastBreaker.Dialogue.DialogueCondition>
    {
        /// <summary>
        /// The order of adding fixes the order visitors meet the fields, so reordering changes the
        /// sequence any visitor, such as a serializer, sees them in.
        /// </summary>
        public BeastBreaker_Dialogue_DialogueCondition_PropertyBag()
        {
            AddProperty(new type_Property());
            AddProperty(new id_Property());
            AddProperty(new intValue_Property());
        }

        /// <summary>
        /// The ref container lets SetValue write straight into the caller's instance even when the
        /// container is a struct.
        /// </summary>
        class type_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueCondition, global::BeastBreaker.Dialogue.DialogueConditionType>
        {
            public type_Property () : base() {}

            public override string Name { get { return "type"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueConditionType GetValue(ref global::BeastBreaker.Dialogue.DialogueCondition container) => container.type;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueCondition container, global::BeastBreaker.Dialogue.DialogueConditionType value) => container.type = value;
        }
        /// <summary>
        /// Name supplies the key visitors see; renaming it changes that key without touching the C#
        /// field.
        /// </summary>
        class id_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueCondition, string>
        {
            public id_Property () : base() {}

            public override string Name { get { return "id"; } }

            public override bool IsReadOnly { get { return false; } }

            public override string GetValue(ref global::BeastBreaker.Dialogue.DialogueCondition container) => container.id;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueCondition container, string value) => container.id = value;
        }
        class intValue_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueCondition, int>
        {
            public intValue_Property () : base() {}

            public override string Name { get { return "intValue"; } }

            public override bool IsReadOnly { get { return false; } }

            public override int GetValue(ref global::BeastBreaker.Dialogue.DialogueCondition container) => container.intValue;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueCondition container, int value) => container.intValue = value;
        }
    }
}
