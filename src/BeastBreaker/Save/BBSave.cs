/*
 * Defines the persistent game data as one serializable tree: BBSave extends VoSave and groups its
 * fields into nested sections for the current scene and battle, the avatar's loadout, unlocked
 * progression, owned items, crafting materials, the expedition map, history and dialogue. Most
 * content is referenced by string id, so the tree holds only strings, numbers, enums and lists.
 * Every section except history gets a field initializer, so code that builds a fresh save can
 * write into those sections at once.
 */
using System;
using System.Collections.Generic;
using BeastBreaker.Data;
using Galnefen.SaveSystem;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSave : VoSave
    {
        public State state = new State();
        public Avatar avatar = new Avatar();
        public Progression progression = new Progression();
        public Inventory inventory = new Inventory();
        public Materials materials = new Materials();
        public World world = new World();
        /// <summary>
        /// history has no initializer, so a BBSave constructed in code holds null here until
        /// something assigns it, and readers must allow for that.
        /// </summary>
        public BBSaveHistory history;
        public BBSaveDialogue dialogue = new BBSaveDialogue();

        [Serializable]
        public class State
        {
            public SceneID scene;
            /// <summary>
            /// battleState has no initializer either, so it stays null in a new State until battle
            /// data is stored in it.
            /// </summary>
            public BBSaveBattleState battleState;
        }

        [Serializable]
        public class Avatar
        {
            public int renownLevel;
            public int renownExp;
            public bool hasCompletedRandomExpedition;
            public List<string> selectedCompanions = new List<string>();
            public string equippedArmor;
            public List<BBSaveEquippedWeapon> equippedWeapons = new List<BBSaveEquippedWeapon>();
            public List<string> equippedSnails = new List<string>();
            public List<string> upgradedEquipment = new List<string>();
            public List<string> rewardedEquipment = new List<string>();
            public List<string> completedWeapons = new List<string>();
            public WeaponType selectedWeaponType;
        }

        [Serializable]
        public class Progression
        {
            public List<string> unlockedCompanions = new List<string>();
            public List<string> upgradedCompanions = new List<string>();
            public List<string> completedQuests = new List<string>();
            public List<string> unlockOverlaysDisplayed = new List<string>();
            /// <summary>
            /// Unity's serializer stores this tree inside BBSaveAsset and does not save
            /// dictionaries, so per-id flags are kept as lists of id/flag pairs.
            /// </summary>
            public List<BBSaveBiomeStatus> unlockedBiomes = new List<BBSaveBiomeStatus>();
            public List<BBSaveCompanionVisibility> companionVisibility = new List<BBSaveCompanionVisibility>();
            public List<BBSaveCompanionUsability> companionUsability = new List<BBSaveCompanionUsability>();
            public int companionSlots;
            public int maxSparksForCrafting;
            public bool unlockedRecycling;
            public bool unlockedUpgrading;
            public bool unlockedConditions;
            public bool unlockedArcane;
            public int homeCellarLevel;
            public int homeHearthLevel;
            public int homeKitchenLevel;
            public int homeWorkshopLevel;
            public List<WeaponType> unlockedWeaponTypes = new List<WeaponType>();
        }

        [Serializable]
        public class Inventory
        {
            public List<string> weapons = new List<string>();
            public List<string> armor = new List<string>();
            public List<string> snails = new List<string>();
        }

        [Serializable]
        public class Materials
        {
            public int dust;
            public List<BBSaveSparks> sparks = new List<BBSaveSparks>();
            public List<string> discoveredSparks = new List<string>();
        }

        [Serializable]
        public class World
        {
            public List<BBSaveExpedition> expeditions = new List<BBSaveExpedition>();
            /// <summary>
            /// No initializer, so this stays null until an expedition is assigned.
            /// </summary>
            public BBSaveExpedition selectedExpedition;
        }
    }
}
