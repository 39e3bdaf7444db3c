/*
 * Exposes DialogueScriptMetadata to Unity.Properties as eight writable properties: id, an asset
 * reference to dialogue data, trigger, script type, companion, background, an array of conditions
 * and a doNotFreeze flag. The constructor registers each accessor in turn. It also registers a
 * list bag for the DialogueCondition array so visitors can step into its elements. Every accessor
 * is a direct field read or write through a ref to the container, with no checks or conversion, so
 * any value, including null, passes through unchanged.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Dialogue;

namespace Unity.Properties.Generated
{
    class BeastBreaker_Dialogue_DialogueScriptMetadata_PropertyBag : ContainerPropertyBag<global::BeastBreaker.Dialogue.DialogueScriptMetadata>
    {
        /// <summary>
        /// Properties are added in the order visitors will meet them. The list registration sits
        /// just before the conditions accessor, so the array's element bag exists by the time
        /// conditions is visited.
        /// </summary>
        public BeastBreaker_Dialogue_DialogueScriptMetadata_PropertyBag()
        {
            AddProperty(new id_Property());
            AddProperty(new dialogueData_Property());
            AddProperty(new trigger_Property());
            AddProperty(new type_Property());
            AddProperty(new character_Property());
            AddProperty(new background_Property());
            // Registers DialogueCondition[] as a list of DialogueCondition for this container
            // type, letting visitors count, read and write the array's elements one by one.
            Unity.Properties.PropertyBag.RegisterList<global::BeastBreaker.Dialogue.DialogueScriptMetadata, DialogueCondition[], DialogueCondition>();
            AddProperty(new conditions_Property());
            AddProperty(new doNotFreeze_Property());
        }

        /// <summary>
        /// Name is the key visitors report, independent of the C# field name.
        /// </summary>
        class id_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, string>
        {
            public id_Property () : base() {}

            public override string Name { get { return "id"; } }

            public override bool IsReadOnly { get { return false; } }

            public override string GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.id;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, string value) => container.id = value;
        }
        /// <summary>
        /// Holds the asset reference object itself; SetValue swaps the reference and does not load
        /// or release the asset.
        /// </summary>
        class dialogueData_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, AssetReferenceDialogueData>
        {
            public dialogueData_Property () : base() {}

            public override string Name { get { return "dialogueData"; } }

            public override bool IsReadOnly { get { return false; } }

            public override AssetReferenceDialogueData GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.dialogueData;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, AssetReferenceDialogueData value) => container.dialogueData = value;
        }
        /// <summary>
        /// Reads and writes the trigger enum as is. The enum's members have explicit, gapped
        /// numbers such as ReturnHome 0 and EnterHearth 10, so a value outside those names can
        /// still be stored.
        /// </summary>
        class trigger_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, DialogueScriptTrigger>
        {
            public trigger_Property () : base() {}

            public override string Name { get { return "trigger"; } }

            public override bool IsReadOnly { get { return false; } }

            public override DialogueScriptTrigger GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.trigger;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, DialogueScriptTrigger value) => container.trigger = value;
        }
        /// <summary>
        /// Like the others, this exposes the field with no validation; any DialogueScriptType
        /// value, named or not, is accepted.
        /// </summary>
        class type_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, DialogueScriptType>
        {
            public type_Property () : base() {}

            public override string Name { get { return "type"; } }

            public override bool IsReadOnly { get { return false; } }

            public override DialogueScriptType GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.type;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, DialogueScriptType value) => container.type = value;
        }
        /// <summary>
        /// CompanionId comes from BeastBreaker.Data and is passed through whole, so this bag never
        /// looks inside it.
        /// </summary>
        class character_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, global::BeastBreaker.Data.CompanionId>
        {
            public character_Property () : base() {}

            public override string Name { get { return "character"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Data.CompanionId GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.character;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, global::BeastBreaker.Data.CompanionId value) => container.character = value;
        }
        /// <summary>
        /// Background uses DialogueBackground, where None is member zero.
        /// </summary>
        class background_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, DialogueBackground>
        {
            public background_Property () : base() {}

            public override string Name { get { return "background"; } }

            public override bool IsReadOnly { get { return false; } }

            public override DialogueBackground GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.background;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, DialogueBackground value) => container.background = value;
        }
        /// <summary>
        /// GetValue hands out the container's array reference, so visitors writing elements change
        /// that same array. SetValue replaces the whole array, which may be null.
        /// </summary>
        class conditions_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, global::BeastBreaker.Dialogue.DialogueCondition[]>
        {
            public conditions_Property () : base() {}

            public override string Name { get { return "conditions"; } }

            public override bool IsReadOnly { get { return false; } }

            public override global::BeastBreaker.Dialogue.DialogueCondition[] GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.conditions;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, global::BeastBreaker.Dialogue.DialogueCondition[] value) => container.conditions = value;
        }
        /// <summary>
        /// This is the last property added, so visitors reach it after the conditions list.
        /// </summary>
        class doNotFreeze_Property : global::Unity.Properties.Property<global::BeastBreaker.Dialogue.DialogueScriptMetadata, bool>
        {
            public doNotFreeze_Property () : base() {}

            public override string Name { get { return "doNotFreeze"; } }

            public override bool IsReadOnly { get { return false; } }

            public override bool GetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container) => container.doNotFreeze;

            public override void SetValue(ref global::BeastBreaker.Dialogue.DialogueScriptMetadata container, bool value) => container.doNotFreeze = value;
        }
    }
}
