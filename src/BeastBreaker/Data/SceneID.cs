/*
 * Scene identifiers; the upper-case names are aliases that share the value of the member before
 * them, such as TRACKING, which equals Expedition.
 */
namespace BeastBreaker.Data
{
    public enum SceneID
    {
        None = 0,
        Loading,
        LOADING = Loading,
        Homebase,
        HOME_BASE = Homebase,
        Expedition,
        TRACKING = Expedition,
        Battle,
        BATTLE = Battle,
        Results,
        BaseEditor,
        GameBoard,
        ENCOUNTER_TRIGGER,
    }
}
