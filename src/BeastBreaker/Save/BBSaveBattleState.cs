/*
 * Snapshot of an ongoing battle, kept in BBSave.State: the beast, the essence and consumables as
 * string ids, scoring stats, and the clue and fight-start flags.
 */
using System;
using System.Collections.Generic;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveBattleState
    {
        public BBSaveBeast beast = new BBSaveBeast();
        public string essence;
        public List<string> consumables = new List<string>();
        public string clueQuest;
        public List<BBSaveScoringStat> stats = new List<BBSaveScoringStat>();
        public bool didPlayerStartFight;
        public bool didFindClue;
        public int clueIndex;
    }
}
