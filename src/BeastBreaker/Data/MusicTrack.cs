/*
 * Music track ids: area and boss themes, win and lose tracks per area, a set of named tracks, the
 * title screen and the credits.
 */
namespace BeastBreaker.Data
{
    public enum MusicTrack
    {
        Forest,
        HomeBase,
        Beach,
        FinalBossForest,
        Desert,
        Swamp,
        Mountain,
        FinalBossGate,
        TitleScreen,
        LevelBoss,
        Castle,
        /// <summary>
        /// Outside is an alias with the same value as Castle, so the next member, BeachWins, takes
        /// Castle's value plus one. Enum.ToString on that shared value may return either name.
        /// </summary>
        Outside = Castle,

        BeachWins,
        CaveWins,
        DesertWins,
        ForestWins,
        MountainWins,
        SwampWins,
        FinalBossWins,
        LevelBossWins,

        BeachLoses,
        CaveLoses,
        DesertLoses,
        ForestLoses,
        MountainLoses,
        SwampLoses,
        FinalBossLoses,
        LevelBossLoses,

        Bear,
        Bella,
        Beranabus,
        Fem,
        Mel,
        Merry,
        Mia,
        Mizero,
        Mord,
        Morga,
        Pepeskin,
        Tootus,

        Credits,
        /// <summary>
        /// An alias that shares its value with Credits.
        /// </summary>
        Music_17_GoodVibesCYBER = Credits,
    }
}
