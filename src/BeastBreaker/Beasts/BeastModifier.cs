/*
 * Pairs a condition type with whether it counts as a strength or a weakness; both fields default
 * to NONE.
 */
namespace BeastBreaker.Beasts
{
    public class BeastModifier
    {
        public enum Type
        {
            NONE,
            Strength,
            Weakness
        }

        public Type type;
        public BeastConditionType conditionType;
    }
}
