/*
 * The trigger an ability's tooltip text applies to; TooltipData stores one per entry.
 */
namespace BeastBreaker.Data
{
    public enum AbilityTrigger
    {
        Strike,
        Hit
    }
}
