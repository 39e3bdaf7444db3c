/*
 * Pairs an integer stat id with an integer amount.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveScoringStat
    {
        public int id;
        public int amount;
    }
}
