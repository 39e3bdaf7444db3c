/*
 * Serializable condition on a dialogue line, with an int type, an id and an int value.
 */
using System;

namespace BeastBreaker.Dialogue
{
    [Serializable]
    public class DialogueDataCondition
    {
        public int type;
        public string id;
        public int intValue;
    }
}
