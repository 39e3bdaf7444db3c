/*
 * A list of strings recorded with the save, starting empty.
 */
using System;
using System.Collections.Generic;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveHistory
    {
        public List<string> fixes = new List<string>();
    }
}
