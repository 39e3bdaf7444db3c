/*
 * Restores the game's global state from a BBSave and builds new BBSave snapshots from that state
 * for autosaves. Load resets GlobalGameData and fills it from the save. It starts many asset
 * loads, then awaits and applies them, and finally adds scene-specific data for the saved scene.
 * Asset references are kept in the save as address strings, usually with a folder prefix such as
 * "Companions/" removed on write and added back on read. The static currentSave links the two
 * directions: Load sets it, LoadNewGame clears it, each autosave replaces it, and a newer autosave
 * deletes it from the device once persisted. One load path detects a particular story state and
 * rewinds progression before the scene data is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Beasts;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Dialogue;
using UnityAsync;
using UnityEngine;
using Galnefen;
using Galnefen.AssetManagement;
using Galnefen.Localization;
using Galnefen.SaveSystem;

namespace BeastBreaker.Save
{
    /// <summary>
    /// Unity component used as a process-wide singleton through I. Its only instance field is the
    /// inspector flag; the save being tracked lives in the static currentSave.
    /// </summary>
    public class SaveSystem : MonoBehaviour
    {
        /// <summary>
        /// The save this session last loaded or autosaved, or null after LoadNewGame. Autosave
        /// treats it as the save to overwrite and deletes it from the device once the new one is
        /// persisted. FixSave_StoryError105 edits its scene so that the Load still running sees the
        /// change. Being static, it outlives any particular SaveSystem instance.
        /// </summary>
        private static BBSave currentSave;

        #region Singleton

        /// <summary>
        /// Lazily creates a "Save System" GameObject carrying this component when none exists.
        /// AddComponent runs Awake right away, which registers the new component as instance. A
        /// component created here has transitionToLoadingSceneOnAwake at its default false, so this
        /// path never triggers a scene transition.
        /// </summary>
        public static SaveSystem I {
            get {
                if (instance == null) {
                    GameObject saveSystemObject = new GameObject("Save System");
                    instance = saveSystemObject.AddComponent<SaveSystem>();
                    // Keeps the object across scene loads, so the same instance stays in use.
                    DontDestroyOnLoad(saveSystemObject);
                }

                return instance;
            }
        }

        void OnDestroy()
        {
            // Clears the reference only when this is the registered instance, so destroying a
            // duplicate in Awake leaves the live singleton in place.
            if (instance == this) {
                instance = null;
            }
        }

        private static SaveSystem instance;

        #endregion Singleton

        #region Loading

        /// <summary>
        /// Runs the full load sequence. It stores the save as currentSave, resets GlobalGameData
        /// and fills it from the save. It then builds SceneData for the saved scene and waits for
        /// all BASE_GAME assets. The returned scene is read from save.state.scene after loading, so
        /// a rewind during loading that moves the scene to HOME_BASE changes the result. Any
        /// LoadException from these steps propagates to the caller.
        /// </summary>
        public async Task<(SceneID, SceneData)> Load(BBSave save)
        {
            // Must be set before LoadGlobalGameDataFromSave, because FixSave_StoryError105 changes
            // the scene through currentSave and relies on it being this same save object.
            currentSave = save;
            SceneData sceneData = new SceneData();

            // Clears previous progress first. Many loaders below add to existing lists such as
            // pastBiomes, currentBiomes and the inventories instead of replacing them, so without
            // the reset a second load would stack onto the first.
            GlobalGameData.I.Reset();
            // Global data has to come first. LoadGameState reads
            // GlobalGameData.I.selectedExpedition, which this step sets, and it reads
            // save.state.scene, which a rewind in this step may change.
            await LoadGlobalGameDataFromSave(save);
            await LoadGameState(sceneData, save);

            // Waits until every asset in the BASE_GAME group has finished loading; the returned
            // count is only logged.
            int loadedAssetCount = await BBAssetManager.I.WaitUntilLoaded(BBAssetGroup.BASE_GAME);
            Debug.Log($"Loaded {loadedAssetCount} {(loadedAssetCount == 1 ? "asset" : "assets")} while loading save data");

            return (save.state.scene, sceneData);
        }

        /// <summary>
        /// Loads a starting save like any other, then forgets it as currentSave. The first autosave
        /// of the new game then has nothing to overwrite and does not delete the base save from the
        /// device.
        /// </summary>
        public async Task<(SceneID, SceneData)> LoadNewGame(BBSave baseSave)
        {
            var (sceneID, sceneData) = await Load(baseSave);

            currentSave = null;
            return (sceneID, sceneData);
        }

        /// <summary>
        /// Adds scene-specific entries to sceneData based on the saved scene; HOME_BASE and any
        /// scene not listed add nothing.
        /// </summary>
        private async Task LoadGameState(SceneData sceneData, BBSave save)
        {
            switch (save.state.scene) {
                case SceneID.TRACKING:
                    LoadTrackingState(sceneData);
                    break;
                case SceneID.BATTLE:
                    await LoadBattleState(sceneData, save);
                    break;
                case SceneID.HOME_BASE:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the TrackingData for a battle in progress. The beast, essence, consumables and
        /// clue quest loads are all started before any is awaited, and each is awaited only when
        /// the TrackingData is built. Essence and clue quest are optional and stay null when their
        /// save strings are null or empty.
        /// </summary>
        private async Task LoadBattleState(SceneData sceneData, BBSave save)
        {
            // A BATTLE scene without battleState cannot be resumed, so loading fails with
            // LoadException.
            if (save.state.battleState == null) {
                throw new LoadException("Cannot load null battle state");
            }
            
            Task<BeastIdentity> loadBeast = BBAssetManager.I.Load<BeastIdentity>(
                $"Beasts/{save.state.battleState.beast.species}",
                BBAssetGroup.BASE_GAME,
                $"beast identity in battle save state"
            );

            Task<EssenceData> loadEssence = String.IsNullOrEmpty(save.state.battleState.essence) ? null : BBAssetManager.I.Load<EssenceData>(
                $"Essences/{save.state.battleState.essence}",
                BBAssetGroup.BASE_GAME,
                $"essence in battle save state"
            );

            Task<ConsumableData[]> loadConsumables = BBAssetManager.I.Load<ConsumableData>(
                save.state.battleState.consumables.Select(x => $"Consumables/{x}"),
                BBAssetGroup.BASE_GAME,
                $"consumable in battle save state"
            );

            Task<QuestData> loadClueQuest = String.IsNullOrEmpty(save.state.battleState.clueQuest) ? null : BBAssetManager.I.Load<QuestData>(
                $"Quests/{save.state.battleState.clueQuest}",
                BBAssetGroup.BASE_GAME,
                $"quest data for battle save state"
            );

            // Scoring stats come back in saved order, with their int ids cast to StatId; this
            // mirrors SerializeBattleState, which casts them to int.
            List<StatData> scoringStats = new List<StatData>();
            foreach (var scoringStat in save.state.battleState.stats) {
                scoringStats.Add(new StatData((StatId) scoringStat.id, scoringStat.amount));
            }

            BeastIdentity beast = await loadBeast;
            var saveBeast = save.state.battleState.beast;
            BeastStats beastStats = new BeastStats(
                saveBeast.level,
                saveBeast.strength,
                saveBeast.defense,
                saveBeast.aggro
            );
            // A modifier is only created when its type is not NONE. SerializeBeast writes NONE for
            // a null modifier, so a null modifier loads back as null.
            if (saveBeast.strengthModifier != BeastModifier.Type.NONE) {
                beastStats.strengthModifier = new BeastModifier {
                    type = saveBeast.strengthModifier,
                    conditionType = saveBeast.strengthCondition
                };
            }
            if (saveBeast.weaknessModifier != BeastModifier.Type.NONE) {
                beastStats.weaknessModifier = new BeastModifier {
                    type = saveBeast.weaknessModifier,
                    conditionType = saveBeast.weaknessCondition
                };
            }

            // Optional tasks are null when nothing was saved, so they are awaited only when
            // present; awaiting a null Task would throw.
            TrackingData trackingData = new TrackingData {
                beastIdentity = beast,
                beastStats = beastStats,
                essenceData = loadEssence == null ? null : await loadEssence,
                didPlayerStartFight = save.state.battleState.didPlayerStartFight,
                consumables = await loadConsumables,
                stats = scoringStats.ToArray(),
                didFindClue = save.state.battleState.didFindClue,
                clueQuest = loadClueQuest == null ? null : await loadClueQuest,
                clueIndex = save.state.battleState.clueIndex
            };
            sceneData.AddData(trackingData);
            // Battle scenes also get the selected expedition, which LoadGlobalGameDataFromSave has
            // already restored. It is only set there when the saved expedition names a biome.
            sceneData.AddData(GlobalGameData.I.selectedExpedition);
        }

        /// <summary>
        /// Tracking needs only the currently selected expedition, restored earlier from save.world.
        /// </summary>
        private void LoadTrackingState(SceneData sceneData)
        {
            sceneData.AddData(GlobalGameData.I.selectedExpedition);
        }

        /// <summary>
        /// Copies every part of the save into GlobalGameData.I. All asset loads start first, plain
        /// values are copied while they run, and then each task is awaited and applied in a fixed
        /// order. Address lists are mapped back to full asset addresses by adding back the prefix
        /// removed at save time; for example "Granny" in selectedCompanions loads from
        /// "Companions/Granny". Entries that need a per-asset value (biome status, weapon index,
        /// spark counts, companion flags) are matched back by comparing the loaded asset's address
        /// with the rebuilt address.
        /// </summary>
        private async Task LoadGlobalGameDataFromSave(BBSave save)
        {
            GlobalGameData gameData = GlobalGameData.I;
            AvatarData avatarData = gameData.avatarData;

            Task<CompanionData[]> loadSelectedCompanions = BBAssetManager.I.Load<CompanionData>(
                save.avatar.selectedCompanions.Select(x => $"Companions/{x}"),
                BBAssetGroup.BASE_GAME,
                $"selected companion"
            );

            Task<CompanionData[]> loadUnlockedCompanions = BBAssetManager.I.Load<CompanionData>(
                save.progression.unlockedCompanions.Select(x => $"Companions/{x}"),
                BBAssetGroup.BASE_GAME,
                $"unlocked companion"
            );

            Task<CompanionData[]> loadUpgradedCompanions = BBAssetManager.I.Load<CompanionData>(
                save.progression.upgradedCompanions.Select(x => $"Companions/{x}"),
                BBAssetGroup.BASE_GAME,
                $"upgraded companion"
            );

            Task<BiomeData[]> loadUnlockedBiomes = BBAssetManager.I.Load<BiomeData>(
                save.progression.unlockedBiomes.Select(x => $"Biomes/{x.biome}"),
                BBAssetGroup.BASE_GAME,
                $"unlocked biome"
            );

            Task<ArmorSetData> loadEquippedArmor = String.IsNullOrEmpty(save.avatar.equippedArmor) ? null : BBAssetManager.I.Load<ArmorSetData>(
                $"Armor/{save.avatar.equippedArmor}",
                BBAssetGroup.BASE_GAME,
                $"equipped armor set"
            );

            // Weapon addresses are saved without a prefix removed, so they pass through here as
            // full addresses. The weapon inventory and completed weapon lists work the same way.
            Task<Weapon[]> loadEquippedWeapons = BBAssetManager.I.Load<Weapon>(
                save.avatar.equippedWeapons.Select(x => x.weapon),
                BBAssetGroup.BASE_GAME,
                $"equipped weapon"
            );

            Task<SnailCharmData[]> loadEquippedSnails = BBAssetManager.I.Load<SnailCharmData>(
                save.avatar.equippedSnails.Select(x => $"Snails/{x}"),
                BBAssetGroup.BASE_GAME,
                $"equipped snail"
            );

            Task<Weapon[]> loadWeaponInventory = BBAssetManager.I.Load<Weapon>(
                save.inventory.weapons,
                BBAssetGroup.BASE_GAME,
                $"weapon in inventory"
            );

            Task<ArmorSetData[]> loadArmorInventory = BBAssetManager.I.Load<ArmorSetData>(
                save.inventory.armor.Select(x => $"Armor/{x}"),
                BBAssetGroup.BASE_GAME,
                $"armor set in inventory"
            );

            Task<SnailCharmData[]> loadSnailInventory = BBAssetManager.I.Load<SnailCharmData>(
                save.inventory.snails.Select(x => $"Snails/{x}"),
                BBAssetGroup.BASE_GAME,
                $"snail in inventory"
            );

            Task<SparkData[]> loadSparkInventory = BBAssetManager.I.Load<SparkData>(
                save.materials.sparks.Select(x => $"Sparks/{x.type}"),
                BBAssetGroup.BASE_GAME,
                $"spark data"
            );

            Task<SparkData[]> loadDiscoveredSparks = BBAssetManager.I.Load<SparkData>(
                save.materials.discoveredSparks.Select(x => $"Sparks/{x}"),
                BBAssetGroup.BASE_GAME,
                $"discovered spark data"
            );

            // upgradedEquipment and rewardedEquipment mix armor and weapons under full addresses.
            // Anything starting with "Armor/" loads as ArmorSetData, and everything else loads as
            // Weapon.
            Task<ArmorSetData[]> loadUpgradedArmor = BBAssetManager.I.Load<ArmorSetData>(
                save.avatar.upgradedEquipment.Where(x => x.StartsWith("Armor/")),
                BBAssetGroup.BASE_GAME,
                $"upgraded armor"
            );

            Task<Weapon[]> loadUpgradedWeapons = BBAssetManager.I.Load<Weapon>(
                save.avatar.upgradedEquipment.Where(x => !x.StartsWith("Armor/")),
                BBAssetGroup.BASE_GAME,
                $"upgraded weapon"
            );

            Task<ArmorSetData[]> loadRewardedArmor = BBAssetManager.I.Load<ArmorSetData>(
                save.avatar.rewardedEquipment.Where(x => x.StartsWith("Armor/")),
                BBAssetGroup.BASE_GAME,
                $"rewarded armor"
            );

            Task<Weapon[]> loadRewardedWeapons = BBAssetManager.I.Load<Weapon>(
                save.avatar.rewardedEquipment.Where(x => !x.StartsWith("Armor/")),
                BBAssetGroup.BASE_GAME,
                $"rewarded weapon"
            );

            Task<Weapon[]> loadCompletedWeapons = BBAssetManager.I.Load<Weapon>(
                save.avatar.completedWeapons,
                BBAssetGroup.BASE_GAME,
                $"completed weapon"
            );

            // Expeditions go through LoadExpeditions and LoadExpedition, because each one combines
            // several assets (quest, biome, beast) into one ExpeditionData.
            Task<List<ExpeditionData>> loadAvailableExpeditions = LoadExpeditions(save.world.expeditions, "available expedition");

            // The selected expedition is loaded only when it exists and names a biome. The
            // null-conditional covers a missing selectedExpedition, and the null task is checked
            // before awaiting.
            Task<ExpeditionData> loadSelectedExpedition = String.IsNullOrEmpty(save.world.selectedExpedition?.biome) ? null : LoadExpedition(
                save.world.selectedExpedition,
                "selected expedition"
            );

            Task<QuestData[]> loadCompletedQuests = BBAssetManager.I.Load<QuestData>(
                save.progression.completedQuests.Select(x => $"Quests/{x}"),
                BBAssetGroup.BASE_GAME,
                $"completed quest"
            );

            Task<CompanionData[]> loadCompanionVisibility = BBAssetManager.I.Load<CompanionData>(
                save.progression.companionVisibility.Select(x => $"Companions/{x.companion}"),
                BBAssetGroup.BASE_GAME,
                $"companion visibility"
            );

            Task<CompanionData[]> loadCompanionUsability = BBAssetManager.I.Load<CompanionData>(
                save.progression.companionUsability.Select(x => $"Companions/{x.companion}"),
                BBAssetGroup.BASE_GAME,
                $"companion usability"
            );

            // The history section may be absent, so both it and its list are checked before the
            // saved entries are appended to gameData.fixes.
            if (save.history != null && save.history.fixes != null) {
                gameData.fixes.AddRange(save.history.fixes);
            }

            // Plain values are copied while the asset loads started above are still running.
            avatarData.renownLevel = save.avatar.renownLevel;
            avatarData.renownExp = save.avatar.renownExp;
            avatarData.hasCompletedRandomExpedition = save.avatar.hasCompletedRandomExpedition;

            avatarData.companionSlots = save.progression.companionSlots;
            avatarData.dust = save.materials.dust;
            avatarData.maxSparksForCrafting = save.progression.maxSparksForCrafting;
            avatarData.unlockOverlaysDisplayed = save.progression.unlockOverlaysDisplayed;
            avatarData.unlockedRecycling = save.progression.unlockedRecycling;
            avatarData.unlockedUpgrading = save.progression.unlockedUpgrading;
            avatarData.unlockedConditions = save.progression.unlockedConditions;
            avatarData.unlockedArcane = save.progression.unlockedArcane;
            // Music levels are stored as four separate progression fields, one per HomeBaseRoom
            // key, and WriteGlobalGameDataToSave writes them back the same way.
            avatarData.roomMusicLevels[HomeBaseRoom.CELLAR] = save.progression.homeCellarLevel;
            avatarData.roomMusicLevels[HomeBaseRoom.HEARTH] = save.progression.homeHearthLevel;
            avatarData.roomMusicLevels[HomeBaseRoom.KITCHEN] = save.progression.homeKitchenLevel;
            avatarData.roomMusicLevels[HomeBaseRoom.WORKSHOP] = save.progression.homeWorkshopLevel;

            // The three companion lists are replaced outright with lists built from the loaded
            // arrays.
            CompanionData[] companions = await loadSelectedCompanions;
            avatarData.selectedCompanions = companions.ToList();
            companions = await loadUnlockedCompanions;
            avatarData.unlockedCompanions = companions.ToList();
            companions = await loadUpgradedCompanions;
            avatarData.upgradedCompanions = companions.ToList();

            // A null task means the save had no equipped armor, so EquipArmor is not called.
            if (loadEquippedArmor != null) {
                avatarData.equipment.EquipArmor(await loadEquippedArmor);
            }

            // Load unlocked biomes
            BiomeData[] biomes = await loadUnlockedBiomes;
            foreach (var biome in biomes) {
                // Find returns the first status entry whose rebuilt address equals the loaded
                // biome's address. For example, a status { biome = "Forest", hasBeatenBoss = true
                // } matches a BiomeData with address "Biomes/Forest" and puts it in pastBiomes,
                // while false puts it in currentBiomes. This reverses how
                // WriteGlobalGameDataToSave writes the two lists.
                if (save.progression.unlockedBiomes.Find(x => $"Biomes/{x.biome}" == biome.address).hasBeatenBoss) {
                    avatarData.pastBiomes.Add(biome);
                } else {
                    avatarData.currentBiomes.Add(biome);
                }
            }

            // Load equipped weapons and other equipment
            Weapon[] weapons = await loadEquippedWeapons;
            foreach (var weapon in weapons) {
                var equippedWeaponSave = save.avatar.equippedWeapons.Find(x => x.weapon == weapon.address);
                // Each loaded weapon goes into the slot index saved alongside its address.
                avatarData.equipment.EquipWeapon(weapon, equippedWeaponSave.index);
            }

            // The saved WeaponType is copied as it is, after the weapons have been equipped.
            avatarData.equipment.selectedWeapon = save.avatar.selectedWeaponType;

            foreach (var equippedSnail in await loadEquippedSnails) {
                avatarData.equipment.EquipSnail(equippedSnail);
            }

            foreach (var weaponType in save.progression.unlockedWeaponTypes) {
                avatarData.equipment.unlockedWeapons.Add(weaponType);
            }

            foreach (var weapon in await loadWeaponInventory) {
                avatarData.equipment.AddToWeaponInventory(weapon);
            }

            foreach (var armorSet in await loadArmorInventory) {
                avatarData.equipment.AddToArmorInventory(armorSet);
            }

            foreach (var snail in await loadSnailInventory) {
                avatarData.equipment.AddToSnailInventory(snail);
            }

            foreach (var armorSet in await loadUpgradedArmor) {
                avatarData.equipment.SetEquipmentUpgraded(armorSet);
            }

            foreach (var weapon in await loadUpgradedWeapons) {
                avatarData.equipment.SetEquipmentUpgraded(weapon);
            }

            foreach (var armorSet in await loadRewardedArmor) {
                avatarData.equipment.SetEquipmentRewarded(armorSet);
            }

            foreach (var weapon in await loadRewardedWeapons) {
                avatarData.equipment.SetEquipmentRewarded(weapon);
            }

            foreach (var weapon in await loadCompletedWeapons) {
                avatarData.equipment.SetWeaponCompleted(weapon);
            }

            // Load spark inventory data
            foreach (var spark in await loadSparkInventory) {
                // Each loaded spark type is matched to its save entry, and both its spark and mote
                // counts are restored through ModifySparkCount and ModifyMoteCount.
                var sparkSave = save.materials.sparks.Find(x => $"Sparks/{x.type}" == spark.address);
                avatarData.sparkData.ModifySparkCount(spark, sparkSave.sparks);
                avatarData.sparkData.ModifyMoteCount(spark, sparkSave.motes);
            }

            // Load discovered sparks
            foreach (var spark in await loadDiscoveredSparks) {
                avatarData.sparkData.MarkAsDiscovered(spark);
            }

            // Load quest data
            foreach (var quest in await loadCompletedQuests) {
                // Completed quests are marked again through the quest manager rather than copied
                // into a list.
                gameData.questManager.CompleteQuest(quest, false);
            }

            // Load companion visibility and usability data
            foreach (var companion in await loadCompanionVisibility) {
                // Visibility and usability are per-companion overrides. A loaded companion without
                // a matching save entry aborts the whole load with LoadException.
                BBSaveCompanionVisibility companionSave = save.progression.companionVisibility.Find(
                    x => $"Companions/{x.companion}" == companion.address
                );

                if (companionSave == null) {
                    throw new LoadException($"Could not find visibility data for companion at address \"{companion.address}\"");
                }

                avatarData.SetCompanionVisibility(companion, companionSave.isVisible);
            }

            foreach (var companion in await loadCompanionUsability) {
                BBSaveCompanionUsability companionSave = save.progression.companionUsability.Find(
                    x => $"Companions/{x.companion}" == companion.address
                );

                if (companionSave == null) {
                    throw new LoadException($"Could not find usability data for companion at address \"{companion.address}\"");
                }

                avatarData.SetCompanionUsability(companion, companionSave.isUsable);
            }

            // Load expedition data
            avatarData.availableExpeditions = await loadAvailableExpeditions;

            if (loadSelectedExpedition != null) {
                gameData.selectedExpedition = await loadSelectedExpedition;
            }

            // Dialogue data can only be applied once the dialogue manager reports isInitialized,
            // so loading waits here until it does. If it never initializes, this await does not
            // finish.
            await Await.Until(() => gameData.dialogueManager.isInitialized);
            
            // Must run before the story phase check below, which reads progress restored by this
            // call.
            gameData.dialogueManager.LoadSavedData(save.dialogue);
            
            // Looks for one specific combination: story phase "Story_PartTwo" at 14 while a quest
            // named "Q11_ForestBoss" is completed. Because of &&, the quest array is only scanned
            // when the phase matches. loadCompletedQuests has already completed, so awaiting it
            // again returns the same array. When both hold, the rewind runs before LoadGameState
            // builds the scene data.
            if (gameData.dialogueManager.GetStoryPhaseProgress("Story_PartTwo") == 14 && 
                (await loadCompletedQuests).Any(q => q.name == "Q11_ForestBoss")) {
                Debug.Log("Broken save detected!");
                await FixSave_StoryError105();
            }
        }

        /// <summary>
        /// Loads the saved expeditions concurrently through LoadExpedition and returns them in
        /// input order; an empty input gives an empty list.
        /// </summary>
        private async Task<List<ExpeditionData>> LoadExpeditions(IEnumerable<BBSaveExpedition> expeditions, string expeditionType)
        {
            ExpeditionData[] loadedExpeditions = await Task.WhenAll(
                expeditions.Select(x => LoadExpedition(x, expeditionType))
            );

            return loadedExpeditions.ToList();
        }

        /// <summary>
        /// Builds one ExpeditionData from its save record. The quest is optional, while the biome
        /// and beast species are always loaded; the beast level comes straight from the save.
        /// </summary>
        private async Task<ExpeditionData> LoadExpedition(BBSaveExpedition expedition, string expeditionType)
        {
            Task<QuestData> loadQuest = String.IsNullOrEmpty(expedition.quest) ? null : BBAssetManager.I.Load<QuestData>(
                $"Quests/{expedition.quest}",
                BBAssetGroup.BASE_GAME,
                $"quest data for {expeditionType}"
            );

            Task<BiomeData> loadBiome = BBAssetManager.I.Load<BiomeData>(
                $"Biomes/{expedition.biome}",
                BBAssetGroup.BASE_GAME,
                $"biome data for {expeditionType}"
            );

            Task<BeastIdentity> loadBeast = BBAssetManager.I.Load<BeastIdentity>(
                $"Beasts/{expedition.beast.species}",
                BBAssetGroup.BASE_GAME,
                $"beast identity for {expeditionType}"
            );

            return new ExpeditionData {
                quest = loadQuest == null ? null : await loadQuest,
                biome = await loadBiome,
                beast = new BeastData(await loadBeast, expedition.beast.level),
                pinIndex = expedition.pinIndex,
                cluesFound = expedition.cluesFound,
                locationName = expedition.locationName,
                description = expedition.description,
                displayName = expedition.displayName
            };
        }
        
        /// <summary>
        /// Shows an alert, waits for the prompt task to complete, and then rewinds story
        /// progression. It moves the loaded save to HOME_BASE, clears the selected expedition and
        /// resets companion slots to 1. It trims companions to a set of allowed names, marks quests
        /// as not completed by name prefix, and turns off upgrading and conditions. It also drops
        /// some displayed unlock overlays and records an entry in gameData.fixes, which later saves
        /// carry along.
        /// </summary>
        private async Task FixSave_StoryError105()
        {
            AlertMenu alert = await BBToolbox.I.GetAlertMenu();
            await alert.Prompt(
                "Corrupted Save Data Detected!", 
                "We have detected that your save data was corrupted by a bug and caused you to miss some story elements of the game. \n\n" +
                    "We will now rewind the story to a stable point. Your inventory (crafted items and collected resources) will not be affected by this change.\n\n" +
                    "Thank you for understanding.\n\n" +
                    "-Galnefen Games"
            );
            
            GlobalGameData globalData = GlobalGameData.I;
            AvatarData avatarData = globalData.avatarData;
            
            // Writes through currentSave, which Load set to the save being loaded. LoadGameState
            // then takes the HOME_BASE branch, and Load returns HOME_BASE.
            currentSave.state.scene = SceneID.HOME_BASE;
            
            globalData.selectedExpedition = null;
            avatarData.companionSlots = 1;

            // Companions whose asset name appears in this list are kept; all others are removed
            // from the selected and unlocked lists.
            string[] validCompanionAddresses = new string[] {
                "Granny",
                "Jonquil",
                "Poppy",      // special case
                "Dandy"
            };

            List<CompanionData> invalidCompanions = new List<CompanionData>();
            CompanionData visibleCompanion = null;

            // Decrementing i after RemoveAt makes the loop re-check the index the next element has
            // moved into. For example, with [Granny, X, Y] where X and Y are not allowed: at i = 1
            // X is removed, i drops to 0 and goes back to 1, and Y is checked and removed.
            for (int i = 0; i < avatarData.selectedCompanions.Count; i++) {
                if (!validCompanionAddresses.Contains(avatarData.selectedCompanions[i].name)) {
                    avatarData.selectedCompanions.RemoveAt(i);
                    i--;
                }
            }
            
            for (int i = 0; i < avatarData.unlockedCompanions.Count; i++) {
                // The companion named "Poppy" is remembered before filtering, so it can be made
                // visible below.
                if (avatarData.unlockedCompanions[i].name == "Poppy") {
                    visibleCompanion = avatarData.unlockedCompanions[i];
                }
                
                if (!validCompanionAddresses.Contains(avatarData.unlockedCompanions[i].name)) {
                    invalidCompanions.Add(avatarData.unlockedCompanions[i]);
                    avatarData.unlockedCompanions.RemoveAt(i);
                    i--;
                }
            }
            
            for (int i = 0; i < avatarData.unlockedCompanions.Count; i++) {
                if (!validCompanionAddresses.Contains(avatarData.unlockedCompanions[i].name)) {
                    avatarData.unlockedCompanions.RemoveAt(i);
                    i--;
                }
            }

            // Removed companions are hidden through visibility overrides, which
            // WriteGlobalGameDataToSave stores in companionVisibility.
            foreach (CompanionData invalidCompanion in invalidCompanions) {
                avatarData.SetCompanionVisibility(invalidCompanion, false);
            }
            avatarData.SetCompanionVisibility(visibleCompanion, true);
            avatarData.upgradedCompanions.Clear();
            
            List<QuestData> invalidQuests = new List<QuestData>();
            // Matching quests are collected first and marked not completed afterward, so
            // UncompleteQuest is only called after enumeration of allCompletedQuests has finished.
            foreach (QuestData quest in globalData.questManager.allCompletedQuests) {
                if (quest.name.StartsWith("C")) {
                    invalidQuests.Add(quest);
                    continue;
                }

                if (quest.name.StartsWith("S")) {
                    invalidQuests.Add(quest);
                    continue;
                }

                // Names starting with "Q1" are removed unless they start with "Q10". So
                // "Q11_ForestBoss" and "Q1" are removed, while "Q10_..." and "Q2..." are kept.
                // Names starting with "C" or "S" are removed by the checks above.
                if (quest.name.StartsWith("Q1") && !quest.name.StartsWith("Q10")) {
                    invalidQuests.Add(quest);
                    continue;
                }
            }

            foreach (QuestData quest in invalidQuests) {
                globalData.questManager.UncompleteQuest(quest);
            }

            // Reset various things that are presumably a part of story progression
            avatarData.unlockedUpgrading = false;
            avatarData.unlockedConditions = false;
            avatarData.maxSparksForCrafting = 2;
            string[] interactableIdsToRemove = new string[] {
                "Biome_Biomes/ConditionsTutorial",
                "CompanionUnlock_Companions/Mallow",
                "CompanionCount_2",
                "CompanionUnlock_Companions/Tempest",
                "CompanionUnlock_Companions/Alchemilla",
                "CompanionUnlock_Companions/Echo",
                "CompanionUnlock_Companions/Cinnabar",
                "CompanionUnlock_Companions/Umbra",
                "Upgrading",
                "SparkCount_3"
            };
            foreach (string interactableId in interactableIdsToRemove) {
                // Ids not present in unlockOverlaysDisplayed are simply skipped.
                if (avatarData.unlockOverlaysDisplayed.Contains(interactableId)) {
                    avatarData.unlockOverlaysDisplayed.Remove(interactableId);
                }
            }
            
            // WriteGlobalGameDataToSave copies this list into save.history, and loading appends it
            // back, so the entry persists across saves.
            globalData.fixes.Add("Story rewind due to errors in v1.0.5");
        }
        #endregion

        #region Autosaving

        /// <summary>
        /// Builds a battle autosave from the current global data plus the serialized TrackingData.
        /// The snapshot names the selected expedition's biome when there is one. With dryRun the
        /// save is built and returned but not written to the device.
        /// </summary>
        public async Task<BBSave> AutosaveBattle(TrackingData trackingData, bool dryRun = false)
        {
            BBSave save = new BBSave();
            WriteGlobalGameDataToSave(save);

            if (GlobalGameData.I.selectedExpedition != null) {
                // The value of biome.biome is interpolated, so the snapshot holds its string form.
                save.metadata.snapshot = $"{GlobalGameData.I.selectedExpedition.biome.biome}";
            }

            save.state.scene = SceneID.BATTLE;
            save.state.battleState = SerializeBattleState(trackingData);

            await Autosave(save, dryRun);
            return save;
        }

        /// <summary>
        /// Home base autosave. Its snapshot is always "HomeBase", and it stores no scene-specific
        /// state.
        /// </summary>
        public async Task<BBSave> AutosaveHomeBase(bool dryRun = false)
        {
            BBSave save = new BBSave();
            WriteGlobalGameDataToSave(save);

            save.metadata.snapshot = "HomeBase";

            save.state.scene = SceneID.HOME_BASE;

            await Autosave(save, dryRun);
            return save;
        }

        /// <summary>
        /// Tracking autosave. On load the tracking scene is rebuilt from the selected expedition,
        /// so beyond the global data only the scene id is stored.
        /// </summary>
        public async Task<BBSave> AutosaveTracking(bool dryRun = false)
        {
            BBSave save = new BBSave();
            WriteGlobalGameDataToSave(save);

            if (GlobalGameData.I.selectedExpedition != null) {
                save.metadata.snapshot = $"{GlobalGameData.I.selectedExpedition.biome.biome}";
            }

            save.state.scene = SceneID.TRACKING;

            await Autosave(save, dryRun);
            return save;
        }

        /// <summary>
        /// Fills in the metadata, then persists the new save and deletes the previous one. The name
        /// key comes from GenerateSaveName, and the display name from Localizer.GetString on that
        /// key. Persisting happens before deleting, so a failure while writing leaves the previous
        /// save on the device. Even with dryRun, currentSave is replaced by the new save at the
        /// end.
        /// </summary>
        private async Task Autosave(BBSave save, bool dryRun = false)
        {
            Debug.Log("Autosaving...");

            save.metadata.game = VoGame.BEAST_BREAKER;
            save.metadata.nameLocalizationKey = GenerateSaveName(save, isAutosave: true);
            
            string saveName = await Localizer.GetString(save.metadata.nameLocalizationKey);
            save.metadata.name = saveName;

            // Captured before currentSave is replaced at the end, so the delete targets the save
            // that was current when this autosave began.
            BBSave saveToOverwrite = currentSave;
            BBToolbox.I.saveSystem.UpdateSaveMetadata(save, saveToOverwrite);

            if (!dryRun) {
                await BBToolbox.I.saveSystem.PersistSaveLocally(save, SaveLocation.DEVICE);

                // Automatically cull save after one autosave
                if (saveToOverwrite != null) {
                    await BBToolbox.I.saveSystem.DeleteLocalSave(saveToOverwrite, SaveLocation.DEVICE);
                }
            }

            Debug.Log($"Autosaved to \"{save.metadata.saveId}\"!");
            currentSave = save;
        }

        /// <summary>
        /// Returns the base name from GenerateSaveName(), with "+" appended in New Game Plus.
        /// Autosave uses the result as a localization key.
        /// </summary>
        private string GenerateSaveName(BBSave save, bool isAutosave)
        {
            string baseName = GenerateSaveName();

            if (GlobalGameData.I.avatarData.isNewGamePlus) {
                baseName += "+";
            }

            return baseName;
        }

        /// <summary>
        /// Picks a name in priority order. First comes the selected expedition's displayName when
        /// it has a quest. Next comes the displayName of the most important available expedition if
        /// that one has a quest. Otherwise the name is "Back To Work".
        /// </summary>
        private string GenerateSaveName()
        {
            // Battle save, give current expedition
            if (GlobalGameData.I.selectedExpedition != null && GlobalGameData.I.selectedExpedition.hasQuest) {
                return GlobalGameData.I.selectedExpedition.displayName;
            }

            // Find most relevant available expedition
            var expeditions = new List<ExpeditionData>(
                GlobalGameData.I.avatarData.availableExpeditions
            );

            // The list is a copy, so sorting with ExpeditionData.SortByImportance leaves
            // avatarData.availableExpeditions in its own order. Only the first entry after sorting
            // is considered; if it has no quest, no other expedition is tried.
            if (expeditions.Count > 0) {
                expeditions.Sort(ExpeditionData.SortByImportance);
                if (expeditions[0].hasQuest) {
                    return expeditions[0].displayName;
                }
            }

            return "Back To Work";
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Serializes GlobalGameData into a fresh BBSave, section by section. Asset references
        /// become addresses through GetAddressFromAsset. It throws SaveException for a null asset,
        /// a blank address or a missing prefix, so one bad asset aborts the whole autosave. The
        /// prefixes given here match the ones LoadGlobalGameDataFromSave adds back.
        /// </summary>
        private void WriteGlobalGameDataToSave(BBSave save)
        {
            GlobalGameData gameData = GlobalGameData.I;
            AvatarData avatarData = gameData.avatarData;

            // Write various fixes
            if (gameData.fixes != null) {
                // Creates the history section and its list when missing, then appends the
                // in-memory entries.
                if (save.history == null) {
                    save.history = new BBSaveHistory();
                }
                if (save.history.fixes == null) {
                    save.history.fixes = new List<string>();
                }

                save.history.fixes.AddRange(gameData.fixes);
            }

            // Write selected expedition
            if (gameData.selectedExpedition == null) {
                save.world.selectedExpedition = null;
            } else {
                // A null selected expedition is written as null rather than passed on, since
                // SerializeExpedition throws on null.
                save.world.selectedExpedition = SerializeExpedition(gameData.selectedExpedition);
            }

            // Write avatar data
            save.avatar.renownLevel = avatarData.renownLevel;
            save.avatar.renownExp = avatarData.renownExp;
            save.avatar.hasCompletedRandomExpedition = avatarData.hasCompletedRandomExpedition;

            save.avatar.selectedCompanions = GetAddressesFromAssets(avatarData.selectedCompanions, "companion", "in selected companions list", "Companions/");

            save.avatar.selectedWeaponType = avatarData.equipment.selectedWeapon;
            save.avatar.equippedWeapons = new List<BBSaveEquippedWeapon>();
            // Equipped weapons are collected per unlocked weapon type, each with its slot index.
            // Weapons of types not in unlockedWeapons are not written.
            foreach (var weaponType in avatarData.equipment.unlockedWeapons) {
                save.avatar.equippedWeapons.AddRange(
                    avatarData.equipment.GetEquippedWeapons(weaponType).Select(
                        x => new BBSaveEquippedWeapon {
                            weapon = GetAddressFromAsset(x, "weapon", "in equipped weapons list"),
                            index = avatarData.equipment.GetWeaponIndex(x)
                        }
                    )
                );
            }
            // No equipped armor is written as null, which loading treats as nothing to equip.
            save.avatar.equippedArmor = avatarData.equipment.equippedArmorSet == null ? null : GetAddressFromAsset(
                avatarData.equipment.equippedArmorSet,
                "armor",
                "in equipped armor set",
                "Armor/"
            );
            save.avatar.equippedSnails = GetAddressesFromAssets(avatarData.equipment.equippedSnails, "snail", "in equipped snails list", "Snails/");

            // Upgraded and rewarded equipment are written without a prefix argument. Armor
            // addresses keep "Armor/", which lets loading tell armor from weapons.
            save.avatar.upgradedEquipment = GetAddressesFromAssets(avatarData.equipment.GetAllUpgradedEquipment(), "equipment", "in upgraded equipment list");
            save.avatar.rewardedEquipment = GetAddressesFromAssets(avatarData.equipment.GetAllRewardedEquipment(), "equipment", "in rewarded equipment list");
            save.avatar.completedWeapons = GetAddressesFromAssets(avatarData.equipment.GetAllCompletedWeapons(), "weapon", "in completed weapon list");

            // Write world data
            save.world.expeditions.Clear();
            save.world.expeditions = SerializeExpeditions(avatarData.availableExpeditions);

            save.progression.companionSlots = avatarData.companionSlots;
            save.progression.unlockedCompanions = GetAddressesFromAssets(avatarData.unlockedCompanions, "companion", "in unlocked companions list", "Companions/");
            save.progression.upgradedCompanions = GetAddressesFromAssets(avatarData.upgradedCompanions, "companion", "in upgraded companions list", "Companions/");
            save.progression.unlockedRecycling = avatarData.unlockedRecycling;
            save.progression.unlockedUpgrading = avatarData.unlockedUpgrading;
            save.progression.unlockedConditions = avatarData.unlockedConditions;
            save.progression.unlockedArcane = avatarData.unlockedArcane;
            save.progression.maxSparksForCrafting = avatarData.maxSparksForCrafting;
            save.progression.unlockOverlaysDisplayed = avatarData.unlockOverlaysDisplayed;
            save.progression.homeCellarLevel = avatarData.roomMusicLevels[HomeBaseRoom.CELLAR];
            save.progression.homeHearthLevel = avatarData.roomMusicLevels[HomeBaseRoom.HEARTH];
            save.progression.homeKitchenLevel = avatarData.roomMusicLevels[HomeBaseRoom.KITCHEN];
            save.progression.homeWorkshopLevel = avatarData.roomMusicLevels[HomeBaseRoom.WORKSHOP];

            save.progression.companionVisibility = new List<BBSaveCompanionVisibility>();
            // Only companions with an override entry are written, each as an address without
            // "Companions/" plus its bool.
            foreach (var companionVisibility in avatarData.companionVisibilityOverride) {
                save.progression.companionVisibility.Add(new BBSaveCompanionVisibility {
                    companion = GetAddressFromAsset(
                        companionVisibility.Key,
                        "companion",
                        "in companion visibility list",
                        "Companions/"
                    ),
                    isVisible = companionVisibility.Value
                });
            }

            save.progression.companionUsability = new List<BBSaveCompanionUsability>();
            foreach (var companionUsability in avatarData.companionUsabilityOverride) {
                save.progression.companionUsability.Add(new BBSaveCompanionUsability {
                    companion = GetAddressFromAsset(
                        companionUsability.Key,
                        "companion",
                        "in companion usability list",
                        "Companions/"
                    ),
                    isUsable = companionUsability.Value
                });
            }

            // Both biome lists go into one list and are told apart by hasBeatenBoss: false for
            // currentBiomes and true for pastBiomes.
            save.progression.unlockedBiomes = new List<BBSaveBiomeStatus>();
            foreach (BiomeData biome in avatarData.currentBiomes) {
                var address = GetAddressFromAsset(biome, "biome", "in current unlocked biomes list", "Biomes/");
                if (address != null) {
                    save.progression.unlockedBiomes.Add(new BBSaveBiomeStatus {
                        biome = address,
                        hasBeatenBoss = false
                    });
                }
            }

            foreach (BiomeData biome in avatarData.pastBiomes) {
                var address = GetAddressFromAsset(biome, "biome", "in past unlocked biomes list", "Biomes/");
                if (address != null) {
                    save.progression.unlockedBiomes.Add(new BBSaveBiomeStatus {
                        biome = address,
                        hasBeatenBoss = true
                    });
                }
            }

            // A new list copied from unlockedWeapons, rather than the same list object.
            save.progression.unlockedWeaponTypes = new List<WeaponType>(avatarData.equipment.unlockedWeapons);
            save.progression.completedQuests = GetAddressesFromAssets(gameData.questManager.allCompletedQuests, "quest", "in completed quests", "Quests/");

            // Write dialogue data
            save.dialogue.storyProgression = gameData.dialogueManager.storyProgress.Select(x => new BBSaveStoryProgression {
                id = x.Key,
                phase = x.Value
            }).ToList();
            
            // Null events are skipped, and each event's type is stored as an int next to its id.
            // Game-state events store the type and id of their inner dialogueEvent.
            save.dialogue.completedEvents = gameData.dialogueManager.allCompletedEvents.Where(x => x != null).Select(x => new BBSaveDialogueEvent((int)x.type, x.id)).ToList();

            save.dialogue.activeScriptEvents = gameData.dialogueManager.activeEvents.Where(x => x != null).Select(x => new BBSaveDialogueEvent(
                (int)x.type,
                x.id
            )).ToList();

            save.dialogue.frozenScriptEvents = gameData.dialogueManager.frozenEvents.Where(x => x != null).Select(x => new BBSaveDialogueEvent(
                (int)x.type,
                x.id
            )).ToList();

            save.dialogue.activatedGameStateEvents = gameData.dialogueManager.allActivatedGameStateEvents.Where(x => x != null).Select(x => new BBSaveDialogueEvent((int)x.dialogueEvent.type, x.dialogueEvent.id)).ToList();

            // Write inventory data
            save.inventory.weapons.Clear();
            // The weapon inventory is collected per unlocked weapon type, using full addresses.
            foreach (var weaponType in avatarData.equipment.unlockedWeapons) {
                foreach (Weapon weapon in avatarData.equipment.GetWeaponInventory(weaponType)) {
                    var address = GetAddressFromAsset(weapon, "weapon", "in weapon inventory");
                    if (address != null) {
                        save.inventory.weapons.Add(address);
                    }
                }
            }
            save.inventory.armor = GetAddressesFromAssets(avatarData.equipment.GetArmorInventory().ToList(), "armor", "in armor inventory", "Armor/");
            save.inventory.snails = GetAddressesFromAssets(avatarData.equipment.GetSnailInventory().ToList(), "snail", "in snail inventory", "Snails/");
            save.materials.dust = avatarData.dust;
            save.materials.sparks.Clear();
            // GetAll yields pairs of a spark asset and its amounts. Each pair becomes one entry
            // holding the address without "Sparks/" and the spark and mote counts.
            foreach (var spark in avatarData.sparkData.GetAll()) {
                SparkData sparkData = spark.Item1;
                var sparkAmounts = spark.Item2;
                var address = GetAddressFromAsset(
                    sparkData,
                    "spark",
                    "in spark inventory",
                    "Sparks/"
                );

                if (address != null) {
                    save.materials.sparks.Add(new BBSaveSparks {
                        type = address,
                        sparks = sparkAmounts.sparks,
                        motes = sparkAmounts.motes
                    });
                }
            }
            foreach (var spark in avatarData.sparkData.GetAllDiscovered()) {
                var address = GetAddressFromAsset(spark, "spark", "in discovered sparks", "Sparks/");
                save.materials.discoveredSparks.Add(address);
            }
        }

        /// <summary>
        /// Serializes each expedition in order. A null collection throws SaveException, and a null
        /// element makes SerializeExpedition throw.
        /// </summary>
        private List<BBSaveExpedition> SerializeExpeditions(IEnumerable<BeastBreaker.Data.ExpeditionData> expeditions)
        {
            if (expeditions == null) {
                throw new SaveException("Cannot serialize null expeditions");
            }

            return expeditions.Select(expedition => SerializeExpedition(expedition))
                .Where(data => data != null).ToList();
        }

        /// <summary>
        /// The quest is optional and written as null when absent. The biome and beast are required
        /// and go through GetAddressFromAsset's checks.
        /// </summary>
        private BBSaveExpedition SerializeExpedition(BeastBreaker.Data.ExpeditionData expedition)
        {
            if (expedition == null) {
                throw new SaveException("Cannot serialize null expedition");
            }

            string quest = expedition.quest == null ? null : GetAddressFromAsset(expedition.quest, "quest", "in expedition data", "Quests/");
            string biome = GetAddressFromAsset(expedition.biome, "biome", "in expedition data", "Biomes/");

            return new BBSaveExpedition {
                quest = quest,
                biome = biome,
                beast = SerializeBeast(expedition.beast, "in expedition data"),
                pinIndex = expedition.pinIndex,
                cluesFound = expedition.cluesFound,
                locationName = expedition.locationName,
                description = expedition.description,
                displayName = expedition.displayName
            };
        }

        /// <summary>
        /// Converts TrackingData into the battle section of a save. Essence and clue quest are
        /// written as null when absent, null consumables are dropped, and stats are stored with
        /// their ids cast to int. The beast is written with its full stats and modifiers.
        /// </summary>
        private BBSaveBattleState SerializeBattleState(TrackingData trackingData)
        {
            Debug.Log("Serializing battle state...");
            if (trackingData == null) {
                throw new SaveException("Cannot serialize null tracking data for battle state");
            }

            string beast = GetAddressFromAsset(trackingData.beastIdentity, "beast", "in tracking data for battle state", "Beasts/");
            string essence = trackingData.essenceData == null ? null : GetAddressFromAsset(trackingData.essenceData, "essence", "in tracking data for battle state", "Essences/");
            string clueQuest = trackingData.clueQuest == null ? null : GetAddressFromAsset(trackingData.clueQuest, "quest", "in tracking data", "Quests/");

            List<string> consumables = GetAddressesFromAssets(
                trackingData.consumables.Where(x => x != null).ToList(),
                "consumable",
                "in tracking data for battle state",
                "Consumables/"
            );

            List<BBSaveScoringStat> scoringStats = trackingData.stats.Select(
                x => new BBSaveScoringStat {
                    id = (int)x.id,
                    amount = x.amount
                }
            ).ToList();

            return new BBSaveBattleState {
                beast = SerializeBeast(
                    trackingData.beastIdentity,
                    trackingData.beastStats,
                    "in tracking data for battle state"
                ),
                didPlayerStartFight = trackingData.didPlayerStartFight,
                essence = essence,
                consumables = consumables,
                stats = scoringStats,
                didFindClue = trackingData.didFindClue,
                clueQuest = clueQuest,
                clueIndex = trackingData.clueIndex
            };
        }

        /// <summary>
        /// Short beast form used for expeditions: the species address without "Beasts/" and the
        /// level only.
        /// </summary>
        public BBSaveBeast SerializeBeast(BeastData beast, string errorMessageContext)
        {
            return new BBSaveBeast {
                species = GetAddressFromAsset(beast.identity, "beast", errorMessageContext, "Beasts/"),
                level = beast.level
            };
        }

        /// <summary>
        /// Full beast form used for battles. A null modifier is written as NONE for both type and
        /// condition, and LoadBattleState turns that back into null.
        /// </summary>
        public BBSaveBeast SerializeBeast(BeastIdentity beast, BeastStats stats, string errorMessageContext)
        {
            return new BBSaveBeast {
                species = GetAddressFromAsset(beast, "beast", errorMessageContext, "Beasts/"),
                level = (int)stats.level,
                strength = (int)stats.strength,
                defense = (int)stats.defense,
                aggro = (int)stats.aggro,
                strengthModifier = stats.strengthModifier == null ? BeastModifier.Type.NONE : stats.strengthModifier.type,
                strengthCondition = stats.strengthModifier == null ? BeastConditionType.NONE : stats.strengthModifier.conditionType,
                weaknessModifier = stats.weaknessModifier == null ? BeastModifier.Type.NONE : stats.weaknessModifier.type,
                weaknessCondition = stats.weaknessModifier == null ? BeastConditionType.NONE : stats.weaknessModifier.conditionType
            };
        }

        /// <summary>
        /// Converts each asset with GetAddressFromAsset and keeps the non-null results in input
        /// order.
        /// </summary>
        private List<string> GetAddressesFromAssets<T>(IEnumerable<T> assets, string type, string errorMessageContext, string prefix = null) where T : IAddressable
        {
            return assets.Select(asset => GetAddressFromAsset(asset, type, errorMessageContext, prefix))
                .Where(address => address != null).ToList();
        }

        /// <summary>
        /// Returns an asset's address, with the prefix removed when one is given. For example,
        /// address "Quests/Q3" with prefix "Quests/" returns "Q3", and with no prefix the full
        /// address comes back. A null asset, a null or whitespace-only address, or an address not
        /// starting with the prefix each throw SaveException. The type must be non-empty, because
        /// its first character is capitalized for the error message.
        /// </summary>
        private string GetAddressFromAsset(IAddressable asset, string type, string errorMessageContext, string prefix = null)
        {
            if (asset == null) {
                throw new SaveException($"Cannot get address from null {type} asset {errorMessageContext}");
            }

            if (asset.address == null || asset.address.Trim().Length == 0) {
                throw new SaveException(
                    $"{char.ToUpper(type[0]) + type.Substring(1)} asset \"{asset}\" {errorMessageContext} does not have an address"
                );
            }

            if (prefix != null && !asset.address.StartsWith(prefix)) {
                throw new SaveException(
                    $"{char.ToUpper(type[0]) + type.Substring(1)} asset \"{asset}\" {errorMessageContext} with address \"{asset.address}\" does not begin with required address prefix \"{prefix}\""
                );
            }

            return prefix == null ? asset.address : asset.address.Substring(prefix.Length);
        }
        #endregion

        #region Unsorted Boilerplate

        /// <summary>
        /// The first instance registers itself and survives scene loads. When
        /// transitionToLoadingSceneOnAwake is set and the current scene is not LOADING, it jumps
        /// straight to LOADING and passes the current scene as originalEditorScene. Any later
        /// instance destroys its own GameObject at once.
        /// </summary>
        public void Awake()
        {
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(this);
                SceneID currentScene = BBToolbox.I.sceneTransitioner.GetCurrentSceneID();
                if (currentScene != SceneID.LOADING && transitionToLoadingSceneOnAwake) {
                    BBToolbox.I.sceneTransitioner.TransitionToScene(
                        SceneID.LOADING,
                        new SceneData(new LoadOptions {
                            originalEditorScene = currentScene
                        }),
                        immediate: true
                    );
                }
            } else if (instance != this) {
                // Removes the duplicate's whole GameObject; its OnDestroy leaves instance
                // unchanged because instance is not this.
                DestroyImmediate(gameObject);
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Inspector flag, read only in Awake by the instance that registers itself.
        /// </summary>
        [SerializeField]
        private bool transitionToLoadingSceneOnAwake;

        #endregion
    }
}
