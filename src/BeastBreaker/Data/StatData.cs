/*
 * Pairs a StatId with an amount, both set by the constructor.
 */
namespace BeastBreaker.Data
{
    public class StatData
    {
        public StatId id;
        public int amount;

        public StatData(StatId id, int amount)
        {
            this.id = id;
            this.amount = amount;
        }
    }
}
