/*
 * A compile-time constant, so callers in other assemblies embed 10 until rebuilt.
 */
namespace Shared
{
    public static class NewGamePlus
    {
        public const int BeastLevelBonus = 10;
    }
}
