using UnityEngine;

namespace BeastBreaker.Dialogue
{
    /// <summary>
    /// Describes all of the available event types that can come down a dialogue pipeline.
    /// </summary>
    public enum DialogueScriptTrigger
    {
        /// <summary>
        /// Occurs when the player has the home base open.
        /// </summary>
        ReturnHome = 0,
        
        /// <summary>
        /// Occurs when the player enters the "hearth" location in home base.
        /// </summary>
        EnterHearth = 10,
        
        /// <summary>
        /// Occurs when the player enters the "kitchen" location in home base.
        /// </summary>
        EnterKitchen = 20,
        
        /// <summary>
        /// Occurs when the player enters the "forge" location in home base.
        /// </summary>
        EnterForge = 30,
        
        /// <summary>
        /// Occurs when the player crafts an item.
        /// </summary>
        CraftItem = 31,
        
        /// <summary>
        /// Occurs when the player upgrades an item.
        /// </summary>
        UpgradeItem = 32,
        
        /// <summary>
        /// Occurs when the player recycles a spark.
        /// </summary>
        RecycleSpark = 33,

        /// <summary>
        /// Occurs when the player creates a spark.
        /// </summary>
        CreateSpark = 34,
        
        /// <summary>
        /// Occurs when the player enters the "cellar" location in home base.
        /// </summary>
        EnterCellar = 50,
        
        /// <summary>
        /// Occurs when the player views the map.
        /// </summary>
        ViewMap = 51,
        
        /// <summary>
        /// Occurs when the player selects an expedition card in the map view.
        /// </summary>
        SelectExpedition = 52,
        
        /// <summary>
        /// Occurs when the player selects an expedition card in the equip view.
        /// </summary>
        SelectEquipment = 53,
        
        /// <summary>
        /// Occurs when the player selects an expedition card in the companion view.
        /// </summary>
        SelectCompanion = 54,
        
        /// <summary>
        /// Occurs when the player selects an expedition card in the depart view.
        /// </summary>
        Depart = 55,
        
        /// <summary>
        /// Occurs when the player starts an expedition from home base.
        /// </summary>
        ExpeditionStart = 60,
        
        /// <summary>
        /// Occurs when the player reveals the beast, at the end of the exploration phase.
        /// </summary>
        RevealBeast = 61,
        
        /// <summary>
        /// Occurs when the player visits a settlement (any type), regardless of whether they purchase anything.
        /// </summary>
        PurchaseAtSettlement = 62,
        
        /// <summary>
        /// Occurs when the player collects materials from a settlement.
        /// </summary>
        CollectMaterials = 63,
        
        /// <summary>
        /// Occurs when the player uses a companion on expedition.
        /// </summary>
        UseCompanion = 64,

        /// <summary>
        /// Values are explicit and grouped by where the trigger fires: home base 0 to 55,
        /// expedition 60 to 67, battle 70 to 75, scoring 80, and Other 99. Gaps are left inside
        /// each group, so a new trigger can take a free number in its own range without moving the
        /// others. A stored trigger is only its number, so renumbering a member makes every
        /// existing value point at a different trigger. FindClue has no summary of its own. It is
        /// the 65 in the expedition group, between UseCompanion and ExpeditionFailure, and its
        /// number should stay 65.
        /// </summary>
        FindClue = 65,
        
        /// <summary>
        /// Occurs when the player fails to find the beast and returns home (after the first expedition)
        /// </summary>
        ExpeditionFailure = 66,

        /// <summary>
        /// Occurs when the beast escapes (at the end of the exploration phase after the first expedition)
        /// </summary>
        LoseTracking = 67,
        
        /// <summary>
        /// Occurs when the player first destroys the beast's core.
        /// </summary>
        DestroyCore = 70,
        
        /// <summary>
        /// Occurs when the player is hit by a beast attack.
        /// </summary>
        HitByBeastAttack = 71,

        /// <summary>
        /// Occurs when the player completes an Action or Response command that could result in a condition being
        /// triggered. Condition triggers are defined on commands and beasts/characters.
        /// </summary>
        TriggerBeastCondition = 72,
        
        /// <summary>
        /// Occurs when the player wins a battle.
        /// </summary>
        WinBattle = 73,
        
        /// <summary>
        /// Occurs when the player loses a battle.
        /// </summary>
        LoseBattle = 74,
        
        /// <summary>
        /// Occurs during the customization phase of a battle's pre-turn step.
        /// </summary>
        PlayerTurnStart = 75,
        
        /// <summary>
        /// Occurs when the player views the scoring screen at the end of a victorious battle.
        /// </summary>
        EnterScoringScreen = 80,
        
        /// <summary>
        /// Use for special scripts that should only roll out under certain conditions, or on sub-events that have very
        /// specific behavior.
        /// </summary>
        Other = 99,
    }
}
