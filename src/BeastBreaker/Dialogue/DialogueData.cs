/*
 * Serializable, ordered list of dialogue lines that starts empty.
 */
using System;
using System.Collections.Generic;

namespace BeastBreaker.Dialogue
{
    [Serializable]
    public class DialogueData
    {
        public List<DialogueLineData> lines = new List<DialogueLineData>();
    }
}
