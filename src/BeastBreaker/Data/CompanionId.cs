/*
 * Companion identifiers held in CompanionData.id, numbered from Hearth at zero.
 */
namespace BeastBreaker.Data
{
    public enum CompanionId
    {
        Hearth,
        Granny,
        Jonquil,
        Poppy,
        Dandy,
        Mallow,
        Tempest,
        Alchemilla,
        Echo,
        Cinnabar,
        Umbra
    }
}
