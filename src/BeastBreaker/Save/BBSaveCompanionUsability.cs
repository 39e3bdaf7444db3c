/*
 * Pairs a companion id with whether that companion can be used.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveCompanionUsability
    {
        public string companion;
        public bool isUsable;
    }
}
