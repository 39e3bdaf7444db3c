using BeastBreaker.Dialogue;
using UnityEngine;

namespace BeastBreaker.Data
{
    // A conversation asset: its name is the id of the script that plays it
    public class DialogueDataObj : ScriptableObject
    {
        public DialogueData data;
    }
}
