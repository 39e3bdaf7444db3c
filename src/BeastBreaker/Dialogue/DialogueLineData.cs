/*
 * One serializable dialogue step: the actor, expression, text and optional name override, the
 * conditions, the side of the screen, the line type, and an effect with an int paired with it.
 */
using System;

namespace BeastBreaker.Dialogue
{
    [Serializable]
    public class DialogueLineData
    {
        public string actor;
        public string expression;
        public string text;
        public string nameOverride;
        public DialogueDataCondition[] conditions;
        public DialogueSideOfScreen side;
        public DialogueLineType type;
        public DialogueEffectType effect;
        public int effectEnum;
    }
}
