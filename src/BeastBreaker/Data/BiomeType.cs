/*
 * Biome kinds stored in BiomeData.biome, numbered from Farm at zero.
 */
namespace BeastBreaker.Data
{
    public enum BiomeType
    {
        Farm,
        Forest,
        Beach,
        Swamp,
        Desert,
        Mountains,
        Castle
    }
}
