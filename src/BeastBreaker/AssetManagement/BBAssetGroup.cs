/*
 * Groups that BBAssetManager uses to count, await and release loads together; NotSpecified is 0,
 * the default value.
 */
namespace BeastBreaker.AssetManagement
{
    public enum BBAssetGroup
    {
        NotSpecified = 0,
        BASE_GAME,
        LEVEL,
        Credits,
        Data,
        Dialogue,
        Image,
        Items,
        MinigameLong,
        SceneLong,
        ScriptableObject,
        UI,
        Utility,
    }
}
