/*
 * Pairs a beast identity with a level; the constructor sets both public fields.
 */
using BeastBreaker.Beasts;

namespace BeastBreaker.Data
{
    public class BeastData
    {
        public BeastIdentity identity;
        public int level;

        public BeastData(BeastIdentity identity, int level)
        {
            this.identity = identity;
            this.level = level;
        }
    }
}
