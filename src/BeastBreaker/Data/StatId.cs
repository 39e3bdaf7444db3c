/*
 * Kinds of tracked statistic that StatData pairs with an amount.
 */
namespace BeastBreaker.Data
{
    public enum StatId
    {
        DamageDealt,
        DamageTaken,
        TurnsTaken,
        RampagesStopped,
        ConditionsApplied
    }
}
