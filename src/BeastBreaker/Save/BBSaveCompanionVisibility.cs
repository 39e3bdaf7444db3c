/*
 * Pairs a companion id with whether that companion is shown.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveCompanionVisibility
    {
        public string companion;
        public bool isVisible;
    }
}
