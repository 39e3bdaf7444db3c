/*
 * Identifies one dialogue event by an int type plus a string id; the two constructors build it
 * either empty or filled.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveDialogueEvent
    {
        public int type;
        public string id;

        public BBSaveDialogueEvent()
        {
        }

        public BBSaveDialogueEvent(int type, string id)
        {
            this.type = type;
            this.id = id;
        }
    }
}
