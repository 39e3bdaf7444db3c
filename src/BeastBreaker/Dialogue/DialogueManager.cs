/*
 * Tracks which dialogue events are live, frozen or completed across a set of branching stories,
 * and decides which dialogue scripts play when the game fires a trigger. Initialize loads three
 * text-asset databases (stories, game-state events, script metadata), starts every story at phase
 * 0 and activates that phase's events. Trigger and HasPendingDialogues first promote any
 * game-state events whose conditions now hold, then filter active events through
 * CanScriptBeTriggered and AreConditionsFulfilled before handing the chosen scripts to
 * onScriptEventsTriggered. CompleteEvent, freezing and unfreezing all end by re-evaluating story
 * phases, and LoadSavedData rebuilds the event sets and story progress from a save object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Save;
using UnityEngine;
using UnityAsync;

namespace BeastBreaker.Dialogue
{
    public partial class DialogueManager
    {
        public event Action<DialogueEvent> onEventActivated;
        public event Action<DialogueEvent> onEventDeactivated;

        /// <summary>
        /// Awaited by Trigger and TriggerScript with the scripts chosen to play; Trigger invokes it
        /// even when nothing was chosen, passing an empty array.
        /// </summary>
        public AsyncCallback<DialogueScriptMetadata[]> onScriptEventsTriggered =
            new AsyncCallback<DialogueScriptMetadata[]>();

        private StoryDatabase storyDatabase;
        private GameStateEventDatabase gameStateEventDatabase;
        private ScriptMetadataDatabase scriptMetadataDatabase;

        /// <summary>
        /// Maps each story id to the index of its current phase; Initialize seeds every known story
        /// with 0, and GetStoryPhase reads the phase at that index.
        /// </summary>
        private Dictionary<string, int> storyPhaseProgress = new Dictionary<string, int>();

        /// <summary>
        /// Holds Script, Quest and DisableButton events in activation order; ActivateEvent warns
        /// instead of adding a second equal entry, and equality compares type and id only.
        /// </summary>
        private readonly List<DialogueEvent> activeScriptEvents = new List<DialogueEvent>();
        /// <summary>
        /// Events moved aside by FreezeEvents; DeactivateEvent also searches here, so a frozen
        /// event can still be completed by reference.
        /// </summary>
        private readonly List<DialogueEvent> frozenScriptEvents = new List<DialogueEvent>();
        private readonly HashSet<DialogueEvent> completedEvents = new HashSet<DialogueEvent>();

        /// <summary>
        /// Companions whose scripts may currently play; Hearth is added at start-up and is the one
        /// entry DisableAllAccessPoints keeps.
        /// </summary>
        private readonly HashSet<CompanionId> enabledAccessPoints =
            new HashSet<CompanionId>();

        /// <summary>
        /// Game-state events already fired once; RefreshGameStateEvents skips anything in this set,
        /// so each one activates at most once even after its dialogue event is completed.
        /// </summary>
        private readonly HashSet<DialogueGameStateEvent> activatedGameStateEvents =
            new HashSet<DialogueGameStateEvent>();

        public IEnumerable<DialogueEvent> activeEvents => activeScriptEvents;
        public IEnumerable<DialogueEvent> frozenEvents => frozenScriptEvents;
        public IEnumerable<KeyValuePair<string, int>> storyProgress => storyPhaseProgress;
        public IEnumerable<DialogueEvent> allCompletedEvents => completedEvents;

        public IEnumerable<DialogueGameStateEvent> allActivatedGameStateEvents => activatedGameStateEvents;

        public bool isInitialized { get; private set; }
        public string currentlyPlayingId { get; set; }
        /// <summary>
        /// True only while the script with this exact id is playing.
        /// </summary>
        public bool isPreCredits => currentlyPlayingId == "main_finale_c";

        /// <summary>
        /// Declared async void, so callers cannot await it; isInitialized turns true only after all
        /// three databases are loaded and every story's first phase has been set up.
        /// </summary>
        public async void Initialize()
        {
            TextAsset storyAsset = null;
            // Each Load call stores its asset through the callback; the locals are only read after
            // WaitUntilLoaded for the Data group has returned.
            BBAssetManager.I.Load<TextAsset>("StoryDB",
                (asset => storyAsset = asset), BBAssetGroup.Data,
                "story database");

            TextAsset gameStateEventAsset = null;
            BBAssetManager.I.Load<TextAsset>("GameStateEventDB",
                (asset => gameStateEventAsset = asset), BBAssetGroup.Data,
                "dialogue event database");

            TextAsset scriptMetadataAsset = null;
            BBAssetManager.I.Load<TextAsset>("ScriptMetadataDB",
                (asset => scriptMetadataAsset = asset), BBAssetGroup.Data,
                "dialogue script metadata database");

            int loadedAssetCount = await BBAssetManager.I.WaitUntilLoaded(BBAssetGroup.Data);
            Debug.Log($"Loaded {loadedAssetCount} {(loadedAssetCount == 1 ? "asset" : "assets")} when initializing DialogueManager");

            storyDatabase = StoryDatabase.Load(storyAsset);
            Debug.Log($"DialogueManager loaded {storyDatabase.Count} stories into the story database");
            gameStateEventDatabase = GameStateEventDatabase.Load(gameStateEventAsset);
            scriptMetadataDatabase = ScriptMetadataDatabase.Load(scriptMetadataAsset);

            // Hearth starts enabled, so Hearth React scripts can pass CanScriptBeTriggered before
            // any EnableAccessPoint call.
            enabledAccessPoints.Add(CompanionId.Hearth);

            foreach (string id in storyDatabase.keys)
            {
                // Add throws if the story database yields the same key twice; each story starts at
                // phase 0 and that phase's events are activated right away.
                storyPhaseProgress.Add(id, 0);

                DialogueStoryPhase phase = GetStoryPhase(id);
                SetupStoryPhase(phase);
            }

            isInitialized = true;
        }

        /// <summary>
        /// Bypasses all filtering: the given scripts go straight to the callback in the order
        /// passed.
        /// </summary>
        public async Task TriggerScript(params DialogueScriptMetadata[] scripts)
        {
            await onScriptEventsTriggered.Invoke(scripts);
        }

        /// <summary>
        /// Picks at most one React per companion and at most one optional Convo, putting required
        /// Convos at the front. Example: required [React A, Convo X, Convo Y] plus optional [React
        /// A2 for the same companion, Convo Z] yields [Y, X, A]; A2 loses the claimed companion and
        /// Z loses because a Convo already triggered.
        /// </summary>
        public async Task Trigger(DialogueScriptTrigger trigger)
        {
            // Refreshing first lets game-state events whose conditions just became true join the
            // active list before it is filtered.
            RefreshGameStateEvents();

            // separate required gameevents to start first
            LinkedList<DialogueEvent> triggeredEvents = new LinkedList<DialogueEvent>();

            Dictionary<CompanionId, DialogueScriptMetadata> companionSourceLookup = new Dictionary<CompanionId, DialogueScriptMetadata>();
            bool convoTriggered = false;
            int triggeredRequiredEventsCount = 0;
            int triggeredOptionalEventsCount = 0;
            
            // ToArray snapshots the active list before filtering, and events already completed or
            // lacking script metadata are dropped here.
            var currentActiveEvents = activeEvents
                .ToArray()
                .Where(x =>
                {
                    if (x == null || completedEvents.Contains(x)) return false;
                    DialogueScriptMetadata script = this.scriptMetadataDatabase.Get(x.id);
                    return script != null && this.CanScriptBeTriggered(script, trigger);
                }).ToArray();
            
            List<DialogueEvent> currentActiveEventsMustHappen = new List<DialogueEvent>();
            List<DialogueEvent> currentActiveEventsMayHappen = new List<DialogueEvent>();
            
            // sort required events from !required events
            foreach (DialogueEvent e in currentActiveEvents)
            {
                if (IsEventRequired(e))
                {
                    currentActiveEventsMustHappen.Add(e);
                }
                else
                {
                    currentActiveEventsMayHappen.Add(e);
                }
            }

            // ----------------------------------------------
            // required events:
            foreach (var requiredActiveEvent in currentActiveEventsMustHappen)
            {
                DialogueScriptMetadata script = scriptMetadataDatabase.Get(requiredActiveEvent.id);
                
                // Script types other than React and Convo fall through the switch and are never
                // triggered.
                switch (script.type)
                {
                    case DialogueScriptType.React:
                        // The companion lookup records React claims only; a second required React
                        // for the same companion is skipped with a warning and stays active for a
                        // later trigger.
                        if (companionSourceLookup.ContainsKey(script.character))
                        {
                            Debug.LogWarning($"Need to play required script {script.id}, but the access point {script.character} has already been claimed by {companionSourceLookup[script.character]}");
                            continue;
                        }

                        triggeredEvents.AddLast(requiredActiveEvent);
                        companionSourceLookup[script.character] = script;
                        triggeredRequiredEventsCount++;
                        break;
                    case DialogueScriptType.Convo:
                        // AddFirst puts required Convos ahead of every React; with several, the
                        // last one processed ends up first.
                        triggeredEvents.AddFirst(requiredActiveEvent);
                        convoTriggered = true;
                        triggeredRequiredEventsCount++;
                        break;
                }
            }

            // ----------------------------------------------
            // optional events:
            foreach (var optionalActiveEvent in currentActiveEventsMayHappen)
            {
                DialogueScriptMetadata script = scriptMetadataDatabase.Get(optionalActiveEvent.id);
                
                switch (script.type)
                {
                    case DialogueScriptType.React:
                        if (companionSourceLookup.ContainsKey(script.character)) continue;

                        // At expedition start an optional React is dropped as soon as any React,
                        // required or optional, has claimed a companion, so at most one optional
                        // React plays there.
                        if (trigger == DialogueScriptTrigger.ExpeditionStart && companionSourceLookup.Count > 0)
                        {
                            continue;
                        }

                        triggeredEvents.AddLast(optionalActiveEvent);
                        companionSourceLookup[script.character] = script;
                        triggeredOptionalEventsCount++;
                        break;
                    case DialogueScriptType.Convo:
                        // An optional Convo is dropped if any Convo, required or optional, is
                        // already queued.
                        if (convoTriggered) continue;
                        
                        triggeredEvents.AddLast(optionalActiveEvent);
                        convoTriggered = true;
                        triggeredOptionalEventsCount++;
                        break;
                }
            }

            // log when any dialogue is triggered
            if (triggeredEvents.Count > 0)
            {
                Debug.Log($"DialogueManager received trigger \"{trigger}\" which triggered {triggeredEvents.Count} {(triggeredEvents.Count == 1 ? "event" : "events")} ({triggeredRequiredEventsCount} required, {triggeredOptionalEventsCount} optional): {string.Join(", ", triggeredEvents.Select(x => x.id))}");
            }

            // Metadata is looked up again per event; every event here passed the earlier filter,
            // which required its metadata to exist.
            await onScriptEventsTriggered.Invoke
            (
                triggeredEvents
                    .Select(evt => scriptMetadataDatabase.Get(evt.id))
                    .ToArray()
            );
        }

        /// <summary>
        /// Applies the same filters as Trigger (not completed, metadata present,
        /// CanScriptBeTriggered) but stops at the first match instead of choosing; with reactsOnly,
        /// Convo scripts are ignored.
        /// </summary>
        public bool HasPendingDialogues(DialogueScriptTrigger trigger, bool reactsOnly = false)
        {
            RefreshGameStateEvents();

            foreach (DialogueEvent dialogueEvent in activeScriptEvents)
            {
                if (dialogueEvent == null)
                {
                    Debug.LogWarning($"DialogueManager found null event in list of active dialogue events");
                    continue;
                }

                DialogueScriptMetadata script = scriptMetadataDatabase.Get(dialogueEvent.id);
                if (script == null) continue;
                
                if (reactsOnly && script.type != DialogueScriptType.React) continue;
                if (completedEvents.Contains(dialogueEvent)) continue;

                if (CanScriptBeTriggered(script, trigger)) return true;
            }
            return false;
        }
        
        /// <summary>
        /// Condensed version of HasPendingDialogues check to determine if there's dialogue in any of the main homebase locations
        /// </summary>
        public bool AnyHomebaseDialoguesAvailable()
        {
            // Each HasPendingDialogues call below also refreshes game-state events; the
            // short-circuit OR stops at the first room that has a pending React.
            RefreshGameStateEvents();
            
            return  HasPendingDialogues(DialogueScriptTrigger.EnterHearth, true)
                    || HasPendingDialogues(DialogueScriptTrigger.EnterKitchen, true) 
                    || HasPendingDialogues(DialogueScriptTrigger.EnterForge, true)
                    || HasPendingDialogues(DialogueScriptTrigger.EnterCellar, true);
        }

        /// <summary>
        /// A script passes when its trigger matches, its companion's access point is enabled and
        /// all of its conditions hold; while an expedition with a quest is selected, non-homebase
        /// triggers also need an OnQuest condition naming that quest.
        /// </summary>
        private bool CanScriptBeTriggered(DialogueScriptMetadata script, DialogueScriptTrigger trigger)
        {
            var quest = GlobalGameData.I.selectedExpedition?.quest;
            //some weird locations respond to some triggers in some cases even tho they need a quest
            switch (trigger)
            {
                // Entering one of the four homebase rooms clears the quest, so the per-quest check
                // below is skipped for these triggers.
                case DialogueScriptTrigger.EnterHearth:
                case DialogueScriptTrigger.EnterKitchen:
                case DialogueScriptTrigger.EnterForge:
                case DialogueScriptTrigger.EnterCellar:
                    quest = null;
                    break;
            }

            //make sure characters on quest allow this speech
            if (script != null && quest != null) 
            {
                bool isValidForCurrentQuest = false;
                foreach (var condition in script.conditions)
                {
                    // Any single matching OnQuest condition is enough; the loop keeps scanning but
                    // the result cannot go back to false.
                    if (condition.type == DialogueConditionType.OnQuest && condition.id == quest.name)
                    {
                        isValidForCurrentQuest = true;
                    }
                }
                if (!isValidForCurrentQuest) return false;
            }

            return script != null
                   && script.trigger == trigger
                   && enabledAccessPoints.Contains(script.character)
                   && AreConditionsFulfilled(script.conditions);
        }
        
        /// <summary>
        /// Each game-state event is activated the first time its conditions all hold, then recorded
        /// so it never fires again.
        /// </summary>
        public void RefreshGameStateEvents()
        {
            foreach (DialogueGameStateEvent gameStateEvent in this.gameStateEventDatabase.events)
            {
                if (activatedGameStateEvents.Contains(gameStateEvent)) continue;
                if (!AreConditionsFulfilled(gameStateEvent.conditions)) continue;

                ActivateEvent(gameStateEvent.dialogueEvent);
                activatedGameStateEvents.Add(gameStateEvent);
            }
        }

        /// <summary>
        /// Looks only in the active list, so an event that is currently frozen is reported as not
        /// active and left untouched.
        /// </summary>
        public void CompleteEvent(string id)
        {
            DialogueEvent evt = activeScriptEvents.Find(x => x.id == id);
            if (evt != null)
            {
                CompleteEvent(evt);
            }
            else
            {
                Debug.LogWarning($"DialogueManager attempted to mark event \"{id}\" as complete but it wasn't in the" +
                                 " list of active events");
            }
        }

        /// <summary>
        /// Completion removes the event, marks it completed, closes a React's companion access
        /// point until something re-enables it, then re-evaluates story phases, which may activate
        /// the next phase's events.
        /// </summary>
        public void CompleteEvent(DialogueEvent dialogueEvent)
        {
            if (dialogueEvent == null)
            {
                Debug.LogWarning($"DialogueManager attempted to mark null dialogue event as complete");
                return;
            }

            DeactivateEvent(dialogueEvent);
            completedEvents.Add(dialogueEvent);

            DialogueScriptMetadata script = this.scriptMetadataDatabase.Get(dialogueEvent.id);
            // Only React scripts close their companion's access point; completing a Convo leaves
            // access points unchanged.
            if (script != null && script.type == DialogueScriptType.React)
            {
                this.DisableAccessPoint(script.character);
            }

            // check to see if any new story phases have become activated
            List<string> advancedStories = EvaluateStoryPhases();

            if (advancedStories.Count > 0)
            {
                Debug.Log($"DialogueManager marked event \"{dialogueEvent.id}\" as complete (which advanced the " +
                          $"following stories: {string.Join(", ", advancedStories)})");
            }
            else
            {
                Debug.Log($"DialogueManager marked event \"{dialogueEvent.id}\" as complete");
            }
        }

        public void ReevaluateStoryPhases()
        {
            List<string> advancedStories = EvaluateStoryPhases();

            if (advancedStories.Count > 0)
            {
                Debug.Log($"ReevaluateStoryPhases was called (which advanced the following stories: " +
                          $"{string.Join(", ", advancedStories)})");
            }
            else
            {
                Debug.Log($"ReevaluateStoryPhases was called, but no stories advanced.");
            }
        }

        public void EnableAccessPoint(CompanionId character)
        {
            this.enabledAccessPoints.Add(character);
        }

        public void DisableAccessPoint(CompanionId character)
        {
            this.enabledAccessPoints.Remove(character);
        }

        public void DisableAllAccessPoints()
        {
            // Hearth survives this call because Initialize always enables it and nothing else
            // re-adds it.
            this.enabledAccessPoints.RemoveWhere(x => x != CompanionId.Hearth);
        }

        public bool IsAccessPointEnabled(CompanionId character)
        {
            return this.enabledAccessPoints.Contains(character);
        }

        /// <summary>
        /// Active and frozen lists are rebuilt from the save, while completed and activated
        /// game-state events are added to whatever the sets already hold.
        /// </summary>
        public void LoadSavedData(BBSaveDialogue dialogue)
        {
            // Story-phase events serve as a second lookup source for saved events that are not
            // found in the game-state event database.
            List<DialogueEvent> allStoryEvents = storyDatabase.values
                .SelectMany(x => x.phases)
                .SelectMany(x => x.requiredEvents.Union(x.activeEvents))
                .ToList();

            // Resolves a saved event by id and numeric type, trying the game-state database first
            // and then story events; returns null when neither source has a match.
            DialogueEvent GetEvent(BBSaveDialogueEvent saveEvent)
            {
                if (saveEvent == null) return null;
                
                if (gameStateEventDatabase.TryGetEvent(saveEvent.id, (DialogueEventType) saveEvent.type,
                    out DialogueGameStateEvent evt))
                {
                    return evt.dialogueEvent;
                }
                else
                {
                    Debug.LogWarning($"Could not load dialogue event \"{saveEvent.id}\"");

                    foreach (DialogueEvent storyEvent in allStoryEvents)
                    {
                        // Both id and type must match, mirroring DialogueEvent equality, since the
                        // save stores the type as an int.
                        if (storyEvent.id == saveEvent.id && (int) storyEvent.type == saveEvent.type)
                        {
                            return storyEvent;
                        }
                    }
                    
                    return null;
                }
            }
            
            // restore complete events
            foreach (BBSaveDialogueEvent evt in dialogue.completedEvents)
            {
                DialogueEvent dialogueEvent = GetEvent(evt);
                // No null check here, so an unresolved completed event adds null to the set.
                completedEvents.Add(dialogueEvent);
            }

            // restore active events from database
            activeScriptEvents.Clear();
            frozenScriptEvents.Clear();
            foreach (BBSaveDialogueEvent evt in dialogue.activeScriptEvents)
            {
                DialogueEvent dialogueEvent = GetEvent(evt);
                if (dialogueEvent != null)
                {
                    activeScriptEvents.Add(dialogueEvent);
                }
            }

            // restore frozen events as well
            foreach (BBSaveDialogueEvent evt in dialogue.frozenScriptEvents)
            {
                DialogueEvent dialogueEvent = GetEvent(evt);
                if (dialogueEvent != null)
                {
                    frozenScriptEvents.Add(dialogueEvent);
                }
            }

            // activate activated game state events
            foreach (BBSaveDialogueEvent evt in dialogue.activatedGameStateEvents)
            {
                // These are only marked as already fired, not re-activated; their dialogue events
                // come back through the saved active and frozen lists instead.
                if (gameStateEventDatabase.TryGetEvent(evt.id, (DialogueEventType) evt.type, out var gameStateEvent))
                {
                    activatedGameStateEvents.Add(gameStateEvent);
                }
            }

            // finally, restore story progression
            foreach (BBSaveStoryProgression progression in dialogue.storyProgression)
            {
                // we use the indexer method here since it will throw an exception for unknown story IDs 
                storyPhaseProgress[progression.id] = progression.phase;
            }

            // patch for the post-credits button still being stuck there...
            if (storyPhaseProgress.ContainsKey("Story_Finale_Credits") && storyPhaseProgress["Story_Finale_Credits"] >= 3)
            {
                // A new instance still matches the one in the list because DialogueEvent equality
                // compares type and id, not the reference.
                var targetEvent = new DialogueEvent
                {
                    id = "PlanExpeditionFinale",
                    type = DialogueEventType.DisableButton
                };
                
                // When the finale credits story is at phase 3 or beyond and this DisableButton
                // event is missing, it is activated and a note is added to GlobalGameData's list.
                if (!activeEvents.Contains(targetEvent))
                {
                    Debug.Log($"Fixing issue where the Plan Expedition (finale) button was left enabled in post-credits");
                    ActivateEvent(targetEvent);
                    GlobalGameData.I.fixes.Add("Post-credits Plan Expedition button");
                }
            }
        }

        /// <summary>
        /// Matches by id alone against the required events of each story's current phase; a story
        /// past its last phase has a null phase and is skipped.
        /// </summary>
        public bool IsEventRequired(string id)
        {
            foreach (DialogueStory story in storyDatabase.values)
            {
                DialogueStoryPhase currentStoryPhase = this.GetStoryPhase(story.id);

                if (currentStoryPhase?.requiredEvents?.Any(e => e.id == id) ?? false)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Unlike the string overload, this uses DialogueEvent equality, so both id and type must
        /// match a current required event.
        /// </summary>
        public bool IsEventRequired(DialogueEvent dialogueEvent)
        {
            foreach (DialogueStory story in storyDatabase.values)
            {
                DialogueStoryPhase currentStoryPhase = this.GetStoryPhase(story.id);

                if (currentStoryPhase?.requiredEvents?.Contains(dialogueEvent) ?? false)
                {
                    return true;
                }
            }

            return false;
        }

        public DialogueStory GetStory(string id)
        {
            return this.storyDatabase.Get(id);
        }

        public bool DoesStoryExist(string id)
        {
            return storyDatabase.Contains(id);
        }

        /// <summary>
        /// GetPhase returns null once progress runs past the last phase, so a finished story yields
        /// null here.
        /// </summary>
        public DialogueStoryPhase GetStoryPhase(string id)
        {
            DialogueStory story = this.storyDatabase.Get(id);
            int progress = this.GetStoryPhaseProgress(id);
            return story.GetPhase(progress);
        }

        public DialogueScriptMetadata GetMetadata(string id)
        {
            return scriptMetadataDatabase.Get(id);
        }

        public List<DialogueScriptMetadata> GetAllMetadata()
        {
            return scriptMetadataDatabase.GetAll();
        }

        /// <summary>
        /// An unknown story id logs a warning and reads as phase 0 rather than throwing.
        /// </summary>
        public int GetStoryPhaseProgress(string id)
        {
            if (this.storyPhaseProgress.TryGetValue(id, out int progress))
            {
                return progress;
            }
            else
            {
                Debug.LogWarning($"DialogueManager tried to get story progress for \"{id}\" but it's not loaded!");
                return 0;
            }
        }

        /// <summary>
        /// The increment throws KeyNotFoundException for an unknown id; the returned phase is null
        /// once the story moves past its final phase.
        /// </summary>
        private DialogueStoryPhase AdvanceStory(string id)
        {
            storyPhaseProgress[id]++;
            return storyDatabase.Get(id).GetPhase(GetStoryPhaseProgress(id));
        }

        /// <summary>
        /// A null or empty array counts as fulfilled; otherwise every condition must hold, stopping
        /// at the first failure.
        /// </summary>
        public bool AreConditionsFulfilled(DialogueCondition[] conditions)
        {
            if (conditions == null) return true;
            
            foreach (DialogueCondition condition in conditions)
            {
                if (!IsConditionFulfilled(condition)) return false;
            }

            return true;
        }

        public bool IsConditionFulfilled(DialogueCondition condition)
        {
            return IsConditionFulfilled(condition.type, condition.id, condition.intValue);
        }

        public bool IsConditionFulfilled(DialogueConditionType type, string id, int intValue)
        {
            ExpeditionData currentExpedition = GlobalGameData.I.selectedExpedition;
            
            switch (type)
            {
                case DialogueConditionType.Story:
                    // intValue is treated as a one-based phase: e.g. intValue 3 needs progress of
                    // at least 2, and intValue 0 or 1 always holds.
                    return GetStoryPhaseProgress(id) + 1 >= intValue;
                case DialogueConditionType.Biome:
                    return GlobalGameData.I.avatarData.IsBiomeUnlocked(id);
                case DialogueConditionType.Clue:
                    // Needs an exact count: an expedition with 2 clues found passes intValue 2 but
                    // not 1 or 3; an unknown quest gives null, which never equals the value.
                    return GlobalGameData.I.avatarData.GetExpeditionByQuestId(id)?.cluesFound == intValue;
                case DialogueConditionType.ActiveCompanion:
                    SceneID sceneID = BBToolbox.I.sceneTransitioner.GetCurrentSceneID();
                    // Holds only in the Expedition, Results or Homebase scene and only when a
                    // selected companion's name equals id.
                    return (sceneID == SceneID.Expedition || sceneID == SceneID.Results || sceneID == SceneID.Homebase) &&
                           GlobalGameData.I.avatarData.selectedCompanions.Any(x => x.name == id);
                case DialogueConditionType.CharacterAvailable:
                    AvatarData avatarData = GlobalGameData.I.avatarData;
                    // Companions that are not unlocked but have a usability override are also
                    // searched, then the usability check decides.
                    CompanionData data = avatarData.unlockedCompanions.Union(avatarData.companionUsabilityOverride.Keys)
                        .FirstOrDefault(x => x.name == id);
                    return data != null
                           && avatarData.GetCompanionUsability(data);
                case DialogueConditionType.OnQuest:
                    return currentExpedition != null && currentExpedition.hasQuest && currentExpedition.quest.name == id;
                case DialogueConditionType.NotOnQuest:
                    // Needs an expedition to be selected; with none selected this returns false
                    // rather than true.
                    return currentExpedition != null && !currentExpedition.hasQuest;
                case DialogueConditionType.StoryComplete:
                    // Complete means progress has reached the phase count: a story with 3 phases
                    // is complete at progress 3 or more.
                    return GetStoryPhaseProgress(id) >= GetStory(id).phases.Length;
                case DialogueConditionType.StoryIncomplete:
                    return GetStoryPhaseProgress(id) < GetStory(id).phases.Length;
                case DialogueConditionType.MinRenown:
                    return GlobalGameData.I.avatarData.renownLevel >= intValue;
                case DialogueConditionType.InBiome:
                    var currentSceneID = BBToolbox.I.sceneTransitioner.GetCurrentSceneID();
                    // Compares the biome enum's name with id, in the same three scenes as
                    // ActiveCompanion; with no selected expedition the comparison is false.
                    return (currentSceneID == SceneID.Expedition || currentSceneID == SceneID.Results || currentSceneID == SceneID.Homebase) && currentExpedition?.biome.biome.ToString() == id;
                case DialogueConditionType.NoHomebaseDialoguesAvailable:
                    return !AnyHomebaseDialoguesAvailable();
            }

            // Any condition type without a case above reaches this throw.
            throw new NotImplementedException($"{type} is not implemented!");
        }

        /// <summary>
        /// Applies a phase: its required events except Quest-typed ones, then all its active events
        /// are activated, and finally its deactivated events are removed.
        /// </summary>
        private void SetupStoryPhase(DialogueStoryPhase phase)
        {
            if (phase.requiredEvents != null)
            {
                foreach (DialogueEvent evt in phase.requiredEvents)
                {
                    // Quest-typed required events are skipped here, while a Quest in activeEvents
                    // is still activated by the loop below.
                    if (evt.type != DialogueEventType.Quest)
                    {
                        ActivateEvent(evt);
                    }
                }
            }

            if (phase.activeEvents != null)
            {
                foreach (DialogueEvent evt in phase.activeEvents)
                {
                    ActivateEvent(evt);
                }
            }

            if (phase.deactivatedEvents != null)
            {
                foreach (DialogueEvent evt in phase.deactivatedEvents)
                {
                    DeactivateEvent(evt);
                }
            }
        }

        /// <summary>
        /// Declared async void: for Quest, ShowCharacter and HideCharacter the method returns to
        /// its caller at the first await, and onEventActivated fires only after that work finishes.
        /// </summary>
        public async void ActivateEvent(DialogueEvent evt)
        {
            if (evt == null)
            {
                Debug.LogWarning($"DialogueManager attempting to activate null event");
                return;
            }

            switch (evt.type)
            {
                case DialogueEventType.Script:
                case DialogueEventType.Quest:
                case DialogueEventType.DisableButton:
                    // A duplicate is warned about but not re-added, yet the rest of the method
                    // still runs, so a Quest repeats quest setup and onEventActivated fires again.
                    if (activeScriptEvents.Contains(evt))
                    {
                        Debug.LogWarning($"DialogueManager attempted to activate event \"{evt.id}\" but it's " +
                            "already in the list of active events");
                    }
                    else
                    {
                        activeScriptEvents.Add(evt);
                        Debug.Log($"DialogueManager activated event \"{evt.id}\"");
                    }

                    if (evt.type == DialogueEventType.Quest)
                    {
                        await GlobalGameData.I.questManager.SetupNewQuests();
                    }
                    break;
                case DialogueEventType.ShowCharacter:
                case DialogueEventType.HideCharacter:
                    // The companion asset is loaded by the path Companions/ plus the event id,
                    // then shown or hidden depending on the event type.
                    CompanionData companion = await BBAssetManager.I.Load<CompanionData>($"Companions/{evt.id}",
                        BBAssetGroup.Data, $"dialogue companion during {evt.type} event");

                    GlobalGameData.I.avatarData.SetCompanionVisibility(
                        companion, evt.type == DialogueEventType.ShowCharacter);

                    break;
                case DialogueEventType.FreezeAllEvents:
                    // Freeze and unfreeze events act on other events but are not stored in either
                    // list themselves.
                    FreezeEvents();
                    break;
                case DialogueEventType.UnfreezeAllEvents:
                    UnfreezeEvents();
                    break;
                case DialogueEventType.UnequipWeapons:
                    GlobalGameData.I.avatarData.equipment.UnequipAllWeapons();
                    break;
            }

            this.onEventActivated?.Invoke(evt);
        }

        /// <summary>
        /// Removes the event from whichever list holds it, warning if neither does;
        /// onEventDeactivated fires in every case.
        /// </summary>
        private void DeactivateEvent(DialogueEvent evt)
        {
            if (activeScriptEvents.Contains(evt))
            {
                activeScriptEvents.Remove(evt);
                Debug.Log($"DialogueManager deactivated event \"{evt.id}\"");
            }
            else if (frozenScriptEvents.Contains(evt))
            {
                frozenScriptEvents.Remove(evt);
                Debug.Log($"DialogueManager deactivated frozen event \"{evt.id}\"");
            }
            else
            {
                Debug.LogWarning($"DialogueManager attempted to deactivate event \"{evt.id}\" but it's not in the " +
                    "list of active events");
            }

            // force execution of Quest even if it was re-entered into active history or wasn't completed, to stop quest getting stuck
            if (evt.type == DialogueEventType.Quest)
            {
                GlobalGameData.I.questManager.CompleteQuest(GlobalGameData.I.questManager.GetQuest(evt.id), false);
                
            }

            this.onEventDeactivated?.Invoke(evt);
        }

        /// <summary>
        /// Events with metadata flagged doNotFreeze, and events with no script metadata at all
        /// (such as quest or button ids), stay active; everything else moves to the frozen list in
        /// order.
        /// </summary>
        private void FreezeEvents()
        {
            List<DialogueEvent> notFrozen = new List<DialogueEvent>();
            foreach (DialogueEvent evt in activeScriptEvents)
            {
                DialogueScriptMetadata meta = scriptMetadataDatabase.Get(evt.id);
                if (meta == null || meta.doNotFreeze)
                {
                    notFrozen.Add(evt);
                }
                else
                {
                    frozenScriptEvents.Add(evt);
                }
            }
            // The active list is rebuilt after the loop instead of having items removed from it
            // while it is being iterated.
            activeScriptEvents.Clear();
            activeScriptEvents.AddRange(notFrozen);

            var advancedStories = EvaluateStoryPhases();
            if (advancedStories.Count > 0)
            {
                Debug.Log($"We froze all active events (which somehow advanced the following stories: " +
                          $"{string.Join(", ", advancedStories)})");
            }
            else
            {
                Debug.Log($"All active events have been frozen.");
            }
        }

        private void UnfreezeEvents()
        {
            // Frozen events return after whatever became active meanwhile, keeping their frozen
            // order; duplicates are not checked here.
            activeScriptEvents.AddRange(frozenScriptEvents);
            frozenScriptEvents.Clear();
            
            List<string> advancedStories = EvaluateStoryPhases();

            if (advancedStories.Count > 0)
            {
                Debug.Log($"We unfroze all active events (which advanced the following stories: " +
                          $"{string.Join(", ", advancedStories)})");
            }
            else
            {
                Debug.Log($"All frozen events have been restored.");
            }
        }
    }

    /// <summary>
    /// One requirement checked by IsConditionFulfilled; id names a story, biome, quest or companion
    /// depending on type, and intValue is read only by the Story, Clue and MinRenown types.
    /// </summary>
    [Serializable]
    public class DialogueCondition
    {
        public DialogueConditionType type;
        public string id;
        public int intValue; // story progress
    }

    [Serializable]
    public class DialogueEvent
    {
        public DialogueEventType type;
        public string id;

        public override bool Equals(object obj)
        {
            DialogueEvent dialogueEvent = obj as DialogueEvent;
            if (dialogueEvent == null) return false;

            return this.type == dialogueEvent.type && this.id == dialogueEvent.id;
        }

        public override int GetHashCode()
        {
            // A null id hashes as 37, so the hash is then 37 XOR the type's hash, consistent with
            // Equals treating two null ids of one type as equal.
            return (this.id?.GetHashCode() ?? 37) ^ this.type.GetHashCode();
        }
    }

    [Serializable]
    public class DialogueStoryPhase
    {
        public DialogueCondition[] conditions;
        public DialogueEvent[] requiredEvents;
        public DialogueEvent[] activeEvents;
        public DialogueEvent[] deactivatedEvents;
    }

    [Serializable]
    public class DialogueStory
    {
        public string id;
        public DialogueStoryPhase[] phases;

        /// <summary>
        /// Returns null for an index outside 0 to phases.Length - 1 instead of throwing, which is
        /// how callers detect a finished story.
        /// </summary>
        public DialogueStoryPhase GetPhase(int index)
        {
            if (index < 0 || index >= phases.Length)
                return null;
            return phases[index];
        }
    }

    [Serializable]
    public class DialogueGameStateEvent
    {
        public DialogueEvent dialogueEvent;
        public DialogueCondition[] conditions;
    }

    [Serializable]
    public class DialogueScriptMetadata
    {
        public string id;
        public AssetReferenceDialogueData dialogueData;
        public DialogueScriptTrigger trigger;
        public DialogueScriptType type;
        public CompanionId character;
        public DialogueBackground background;
        public DialogueCondition[] conditions;
        public bool doNotFreeze;
    }
}
