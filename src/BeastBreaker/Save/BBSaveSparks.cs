/*
 * Holds counts of sparks and motes for one spark type id.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveSparks
    {
        public string type;
        public int sparks;
        public int motes;
    }
}
