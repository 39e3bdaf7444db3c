/*
 * Tracks which quests are complete and turns quests into expeditions the avatar can take. Init
 * loads every QuestData asset under the QuestData Addressables label. SetupNewQuests waits for
 * that list, reopens quests named by active dialogue quest events, rolls back a partly finished
 * final quest chain, then creates an expedition for every quest whose requirements all hold.
 * CompleteQuest records completion, removes the quest's expeditions, grants rewards to the avatar
 * and advances the dialogue story. Besides the private completedQuests set, the state it changes
 * lives in GlobalGameData's avatar data and dialogue manager.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Dialogue;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Galnefen.AssetManagement;
using Galnefen.Attributes;

namespace BeastBreaker.Shared
{
    public class QuestManager
    {
        /// <summary>
        /// Raised only the first time a quest enters the completed set, with the giveRewards value
        /// that was passed to CompleteQuest.
        /// </summary>
        public Action<QuestData, bool> onQuestCompleted;

        public IEnumerable<QuestData> allCompletedQuests => completedQuests;
        /// <summary>
        /// Only the last of the four final quest names counts as winning.
        /// </summary>
        public bool didWinGame => completedQuests.Any( q => q.name == "Q25d_FinalBoss" );

        List<QuestData> allQuests;
        private HashSet<QuestData> completedQuests;
        /// <summary>
        /// Names of the final quest chain, compared against quest asset names by SetupNewQuests.
        /// </summary>
        private List<string> finalQuests;

        public QuestManager()
        {
            completedQuests = new HashSet<QuestData>();

            finalQuests = new List<string>();
            finalQuests.Add( "Q25_FinalBoss" );
            finalQuests.Add( "Q25b_FinalBoss" );
            finalQuests.Add( "Q25c_FinalBoss" );
            finalQuests.Add( "Q25d_FinalBoss" );
        }

        public async Task Init()
        {
            IList<QuestData> quests = await Addressables.LoadAssetsAsync<QuestData>( "QuestData", null ).Task;
            // Stays null until the load finishes, and SetupNewQuests waits for it before using the
            // list.
            allQuests = quests as List<QuestData>;
        }

        /// <summary>
        /// Linear search by asset name that returns null when nothing matches, including when id is
        /// null.
        /// </summary>
        public QuestData GetQuest( string id )
        {
            foreach( QuestData quest in allQuests ) {
                if( quest.name.Equals( id ) ) {
                    return quest;
                }
            }

            return null;
        }

        public async Task SetupNewQuests()
        {
            // Polls until Init has assigned allQuests, so this may be started before Init
            // completes.
            await Await.Until( () => allQuests != null );


            foreach( DialogueEvent evt in GlobalGameData.I.dialogueManager.activeEvents ) {
                if( evt.type == DialogueEventType.Quest ) {
                    // An active quest event reopens its quest and makes sure it has an expedition.
                    // An id with no matching asset gives null, which AddQuestExpedition logs and
                    // ignores.
                    QuestData quest = GetQuest( evt.id );
                    UncompleteQuest( quest );
                    AddQuestExpedition( quest );
                }
            }

            // UncompleteQuest likes to recursively uncomplete quests which causes issues in the final quests
            // we have to manually do it instead
            QuestData[] completedFinalQuests = completedQuests.Where( ( x ) => {
                return finalQuests.Contains( x.name );
            } ).ToArray();

            // With two of the four final quests done, both are uncompleted, so neither stays
            // counted as done. The completed final quests are kept only when all four are done.
            if( completedFinalQuests.Length < this.finalQuests.Count ) {
                foreach( QuestData quest in completedFinalQuests ) {
                    UncompleteQuest( quest );
                }
            }

            // Look for new quests to create expeditions
            // This is slow, but we make sure we have none of the quests done or in expedition before doing this
            foreach( QuestData quest in allQuests ) {
                // Quests that are already complete or already offered as an expedition are
                // skipped, which also keeps this loop from adding duplicates.
                if( completedQuests.Contains( quest ) ) {
                    continue;
                }

                if( GlobalGameData.I.avatarData.availableExpeditions.Any( x => x.quest == quest ) ) {
                    continue;
                }

                // Every requirement the quest defines adds one to predicateCount and, when met,
                // one to trueCount. The expedition is created only when the two are equal, so a
                // quest defining no requirements has 0 of 0 and is always offered.
                int predicateCount = 0;
                int trueCount = 0;

                // An early visibility renown threshold replaces the normal one. With
                // earlyVisibility at 2 and renownRequired at 5, renown level 3 already passes.
                if( quest.earlyVisibility.renownRequired > 0 ) {
                    predicateCount++;
                    if( GlobalGameData.I.avatarData.renownLevel >= quest.earlyVisibility.renownRequired ) {
                        trueCount++;
                    }
                }
                else if( quest.renownRequired > 0 ) {
                    predicateCount++;
                    if( GlobalGameData.I.avatarData.renownLevel >= quest.renownRequired ) {
                        trueCount++;
                    }
                }

                if( quest.requiredQuest != null ) {
                    predicateCount++;
                    if( completedQuests.Contains( quest.requiredQuest ) ) {
                        trueCount++;
                    }
                }

                // The extra prerequisites count as one requirement, which holds only when every
                // listed quest is complete.
                if( quest.moreRequiredQuests != null && quest.moreRequiredQuests.Length > 0 ) {
                    predicateCount++;

                    bool metPrereqs = true;
                    foreach( QuestData prereq in quest.moreRequiredQuests ) {
                        if( !completedQuests.Contains( prereq ) ) {
                            metPrereqs = false;
                            break;
                        }
                    }

                    if( metPrereqs ) {
                        trueCount++;
                    }
                }

                if( !string.IsNullOrEmpty( quest.condition ) ) {
                    predicateCount++;

                    // The condition text is parsed each time and checked against the current
                    // dialogue state.
                    DialogueCondition condition = DialogueParser.ParseCondition( quest.condition );
                    if( GlobalGameData.I.dialogueManager.IsConditionFulfilled( condition ) ) {
                        trueCount++;
                    }
                }

                if( predicateCount == trueCount ) {
                    AddQuestExpedition( quest );
                }
            }
        }

        public ExpeditionData AddQuestExpedition( QuestData quest )
        {
            // Null input logs an error and returns null. A quest that already has an expedition
            // logs a warning and returns null, so each quest has at most one expedition from this
            // method.
            if( quest == null ) {
                Debug.LogError( "Trying to create quest expedition with a null value!" );
                return null;
            }

            if( GlobalGameData.I.avatarData.availableExpeditions.Any( x => x.quest == quest ) ) {
                Debug.LogWarning( $"Trying to create quest expedition but the quest {quest.name} already has one!" );
                return null;
            }

            // The beast is built from the quest's identity and level, and clue progress starts at
            // zero.
            ExpeditionData expedition = new ExpeditionData()
            {
                quest = quest,
                beast = new BeastData( quest.beastIdentity, quest.beastLevel ),
                biome = quest.biome,
                cluesFound = 0,
                locationName = quest.locationName,
            };
            GlobalGameData.I.avatarData.availableExpeditions.Add( expedition );

            return expedition;
        }

        public void CompleteQuest( QuestData questData, bool giveRewards = true )
        {
            // A repeat completion logs a warning and skips the event, but the steps below still
            // run.
            if( completedQuests.Contains( questData ) ) {
                Debug.LogWarning( $"QuestManager attempted to complete quest \"{questData.address}\" but it was already in the list of completed quest" );
            }
            else {
                Debug.Log( $"QuestManager marked quest \"{questData.address}\" as completed" );
                completedQuests.Add( questData );
                onQuestCompleted?.Invoke( questData, giveRewards );
            }

            // All expeditions for the quest are removed whether or not it was already complete.
            GlobalGameData.I.avatarData.availableExpeditions.RemoveAll( x => x.quest == questData );

            // Returning here also skips completing the story event and the trigger event. A quest
            // flagged for New Game Plus only, outside New Game Plus, instead drops the rewards and
            // the trigger but still advances the story.
            if( !giveRewards ) {
                return;
            }

            if( questData.onlyRewardInNewGamePlus && !GlobalGameData.I.avatarData.isNewGamePlus ) {
                giveRewards = false;
            }

            if( giveRewards ) {
                AvatarData avatarData = GlobalGameData.I.avatarData;

                if( questData.unlockBiome != null ) {
                    // A biome that is already current or past is not unlocked again. Otherwise,
                    // unless keepCurrentBiomesOnUnlock is set, the current biomes move to past
                    // first: with A current, unlocking B leaves B current and adds A to past.
                    if( avatarData.currentBiomes.Contains( questData.unlockBiome ) || avatarData.pastBiomes.Contains( questData.unlockBiome ) ) {
                        Debug.LogWarning( $"QuestManager attempted to unlock biome \"{questData.unlockBiome.address}\" for completing quest \"{questData.address}\" but it's already unlocked" );
                    }
                    else {
                        if( !questData.keepCurrentBiomesOnUnlock ) {
                            avatarData.pastBiomes.AddRange( avatarData.currentBiomes );
                            avatarData.currentBiomes.Clear();
                        }

                        avatarData.currentBiomes.Add( questData.unlockBiome );
                    }
                }

                if( questData.unlockCompanion != null ) {
                    avatarData.unlockedCompanions.Add( questData.unlockCompanion );
                }

                if( questData.unlockUpgrading ) {
                    avatarData.unlockedUpgrading = true;
                }

                if( questData.unlockRecycling ) {
                    avatarData.unlockedRecycling = true;
                }

                if( questData.unlockConditions ) {
                    avatarData.unlockedConditions = true;
                }

                if( questData.unlockArcane ) {
                    avatarData.unlockedArcane = true;
                }

                if( questData.increaseSparkLimit ) {
                    // Both counters stop at 3, so a reward given at 3 leaves the value unchanged.
                    if( avatarData.maxSparksForCrafting < 3 ) {
                        avatarData.maxSparksForCrafting++;
                    }
                }

                if( questData.increaseCompanionSlots ) {
                    if( avatarData.companionSlots < 3 ) {
                        avatarData.companionSlots++;
                    }
                }

                if( questData.unlockEquipment.Length > 0 ) {
                    foreach( Equipment equipment in questData.unlockEquipment ) {
                        avatarData.equipment.AddToInventory( equipment );
                    }
                }

                // A level of 0 or less means the quest sets no room level. Otherwise the value
                // replaces whatever that room had.
                if( questData.homeBaseRoomLevel.level > 0 ) {
                    avatarData.roomMusicLevels[questData.homeBaseRoomLevel.room] = questData.homeBaseRoomLevel.level;
                }

                if( questData.companionVisibility.companionData != null ) {
                    avatarData.SetCompanionVisibility( questData.companionVisibility.companionData, questData.companionVisibility.isVisible );
                }

                if( questData.companionUsability.companionData != null ) {
                    avatarData.SetCompanionUsability( questData.companionUsability.companionData, questData.companionUsability.isUsable );
                }

                if( questData.unlockWeaponType != WeaponType.None ) {
                    avatarData.equipment.UnlockWeapon( questData.unlockWeaponType );
                }

                if( questData.upgradeCompanions != null ) {
                    foreach( CompanionData companion in questData.upgradeCompanions ) {
                        // Upgraded companions are added once each, so repeated rewards do not
                        // duplicate them.
                        if( !avatarData.upgradedCompanions.Contains( companion ) ) {
                            avatarData.upgradedCompanions.Add( companion );
                        }
                    }
                }
            }

            DialogueManager dialogueManager = GlobalGameData.I.dialogueManager;
            // Looks first among the active dialogue events, matching the quest by its asset name.
            DialogueEvent storyEvent = dialogueManager.activeEvents.FirstOrDefault( x => x.type == DialogueEventType.Quest && x.id.Equals( questData.name ) );

            // Hot restarting can cause discrepancies between what is in the activeEvents list and what stories exist, so go through the long way to find the story event
            if( storyEvent == null ) {
                // The fallback scans the current phase of every story in the saved progress,
                // skipping ids without a story and stories without a phase. The break leaves only
                // the inner loop, so a match in a later story replaces an earlier one.
                foreach( KeyValuePair<string, int> storyProgress in dialogueManager.storyProgress ) {
                    if( !dialogueManager.DoesStoryExist( storyProgress.Key ) ) {
                        Debug.LogWarning( $"No story with id \"{storyProgress.Key}\" exists, the story may have been removed but is leftover in the save data" );
                        continue;
                    }

                    DialogueStoryPhase phase = dialogueManager.GetStoryPhase( storyProgress.Key );
                    if( phase == null ) {
                        continue;
                    }

                    foreach( DialogueEvent evt in phase.requiredEvents ) {
                        if( evt.type == DialogueEventType.Quest && evt.id == questData.name ) {
                            storyEvent = evt;
                            break;
                        }
                    }
                }
            }

            if( storyEvent != null ) {
                dialogueManager.CompleteEvent( storyEvent );
            }

            // The trigger event is activated as a quest event and then completed at once by its
            // id.
            if( giveRewards && !string.IsNullOrEmpty( questData.triggerScriptEvent ) ) {
                DialogueEvent dialogueEvent = new DialogueEvent();
                dialogueEvent.id = questData.triggerScriptEvent;
                dialogueEvent.type = DialogueEventType.Quest;

                dialogueManager.ActivateEvent( dialogueEvent );
                dialogueManager.CompleteEvent( questData.triggerScriptEvent );
            }
        }

        public void UncompleteQuest( QuestData quest )
        {
            if( completedQuests.Contains( quest ) ) {
                completedQuests.Remove( quest );
            }

            // ToArray copies the matches before recursing, because each recursive call removes
            // items from completedQuests while this loop would still be reading it. A null quest
            // matches nothing.
            foreach( QuestData dependentQuest in completedQuests.Where( q => quest != null && q.chainedQuest == quest ).ToArray() ) {
                UncompleteQuest( dependentQuest );
            }
        }
    }
}
