/*
 * Pairs one AbilityData with the upgrade flag that its getters take.
 */
namespace BeastBreaker.Data
{
    public class AbilityDataInstance
    {
        public AbilityData data;
        public bool isUpgraded;
    }
}
