/*
 * Plays one conversation in the dialogue overlay. PlayConversation loads the conversation, keeps
 * the lines whose conditions hold, loads actors, opens the view and plays the lines in order. The
 * view's onAdvance reveals the rest of the current text or moves past it, and onSkip cancels
 * skipSource. After cancellation the line loop stops before the next line, and Update calls
 * OnAdvance every frame so the current line finishes. The finally block unsubscribes the handlers
 * and clears skipSource and the playing id even when a step throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Dialogue;
using UnityEngine;

namespace BeastBreaker.Core
{
    public class DialogueOverlayController : MonoBehaviour
    {
        /// <summary>
        /// Actor instances are cached by name across conversations and created hidden under
        /// view.center.
        /// </summary>
        private readonly Dictionary<string, DialogueActor> actors = new Dictionary<string, DialogueActor>();
        private DialogueOverlayView view;
        private CancellationTokenSource skipSource;
        private bool canSkip;

        private void Awake()
        {
            // Includes inactive children, so the view is found even while the overlay is closed.
            view = GetComponentInChildren<DialogueOverlayView>(true);
        }

        private void Update()
        {
            // once skipped, push the current line through to its end
            if (skipSource != null && skipSource.IsCancellationRequested)
            {
                OnAdvance();
            }
        }

        public async Task PlayConversation(AssetReferenceDialogueData dialogueData, DialogueBackground background, bool canSkip)
        {
            DialogueDataObj conversation = await BBAssetManager.I.Load<DialogueDataObj>(dialogueData, BBAssetGroup.Dialogue, "dialogue data");
            DialogueManager dialogueManager = GlobalGameData.I.dialogueManager;
            // Conditions are checked once, before playback starts, so state changes during the
            // conversation do not add or remove lines.
            List<DialogueLineData> lines = conversation.data.lines.Where(AreConditionsFulfilled).ToList();

            // The id is the conversation's asset name, which FillCatalog sets to the conversation
            // key.
            dialogueManager.currentlyPlayingId = conversation.name;
            Debug.Log($"DialogueOverlayController playing conversation \"{conversation.name}\" ({lines.Count} lines)");

            this.canSkip = canSkip;
            // A new token source per conversation; Update and OnSkip both read it, and it is set
            // back to null when playback ends.
            skipSource = new CancellationTokenSource();
            view.onAdvance += OnAdvance;
            view.onSkip += OnSkip;

            try
            {
                // Actors must be loaded before StartConversation and PlayLine, because both look
                // them up with actors[...] and would throw for a missing name.
                await LoadActors(conversation.data, lines);
                await view.SetBackground(background);
                await view.Open();
                await StartConversation(lines);

                foreach (DialogueLineData line in lines)
                {
                    // Checked before each line, so a skip lets the current line run out while
                    // Update advances it; the view is still ended and closed afterwards.
                    if (skipSource.IsCancellationRequested)
                        break;
                    await PlayLine(line);
                }

                await view.EndConversation();
                await view.Close();
            }
            finally
            {
                view.onAdvance -= OnAdvance;
                view.onSkip -= OnSkip;
                skipSource = null;
                dialogueManager.currentlyPlayingId = null;
            }
        }

        private bool AreConditionsFulfilled(DialogueLineData line)
        {
            // A null condition list means the line always plays; an empty one passes too, because
            // All is true with no elements.
            return line.conditions == null || line.conditions.All(x =>
                GlobalGameData.I.dialogueManager.IsConditionFulfilled((DialogueConditionType)x.type, x.id, x.intValue));
        }

        private async Task LoadActors(DialogueData data, List<DialogueLineData> lines)
        {
            List<DialogueActor> used = new List<DialogueActor>();
            // Each distinct non-empty actor name in the kept lines is handled once; lines without
            // an actor are ignored.
            foreach (string actorName in lines.Select(x => x.actor).Where(x => !string.IsNullOrEmpty(x)).Distinct())
            {
                if (!actors.TryGetValue(actorName, out DialogueActor actor))
                {
                    // Actor prefabs are loaded from "DialogueActors/<name>" into the Dialogue
                    // group.
                    GameObject prefab = await BBAssetManager.I.Load<GameObject>($"DialogueActors/{actorName}",
                        BBAssetGroup.Dialogue, $"{actorName} dialogue actor");
                    actor = Instantiate(prefab, view.center).GetComponent<DialogueActor>();
                    actor.displayName = actorName;
                    actor.gameObject.SetActive(false);
                    actors[actorName] = actor;
                }
                used.Add(actor);
            }

            // Expressions are preloaded for every actor in this conversation, cached ones
            // included, and all the preloads run at the same time.
            await Task.WhenAll(used.Select(x => x.PreloadExpressions(data)));
        }

        private async Task StartConversation(List<DialogueLineData> lines)
        {
            // the first actor to appear starts the conversation on its side
            DialogueLineData first = lines.FirstOrDefault(x => !string.IsNullOrEmpty(x.actor) &&
                (x.type == DialogueLineType.Speak || x.type == DialogueLineType.MoveOnScreen));
            DialogueActor actor = first != null ? actors[first.actor] : null;
            // An empty expression becomes "Default". Without a matching line, both sides get null.
            string expression = first != null ? GetExpression(first) ?? "Default" : null;

            // A matching line on the Right side puts the actor in the right-hand slot; any other
            // side, including None and Auto, uses the left.
            if (first != null && first.side == DialogueSideOfScreen.Right)
                await view.StartConversation(null, null, actor, expression);
            else
                await view.StartConversation(actor, expression, null, null);
        }

        private async Task PlayLine(DialogueLineData line)
        {
            DialogueActor actor = string.IsNullOrEmpty(line.actor) ? null : actors[line.actor];
            string expression = GetExpression(line);
            // None is treated as Auto.
            DialogueSideOfScreen side = line.side == DialogueSideOfScreen.None ? DialogueSideOfScreen.Auto : line.side;
            CancellationToken token = skipSource.Token;

            // The effect starts before the line's action, runs alongside it and is awaited after
            // it, so the line is not finished until both are done.
            Task effect = line.effect == DialogueEffectType.None ? Task.CompletedTask : view.PlayEffect(line.effect, line.effectEnum);

            switch (line.type)
            {
                case DialogueLineType.Speak:
                    string nameOverride = string.IsNullOrEmpty(line.nameOverride) ? null : line.nameOverride;
                    await view.SpeakLine(actor, nameOverride, line.text, expression, side, token);
                    break;
                case DialogueLineType.MoveOnScreen:
                    await view.MoveActorOnScreen(actor, expression, side, token);
                    break;
                case DialogueLineType.MoveOffScreen:
                    await view.MoveActorOffScreen(actor, token);
                    break;
                case DialogueLineType.ChangeExpression:
                    // Changing an expression is immediate and does not wait; any line type not
                    // listed here only plays its effect.
                    view.ChangeExpression(actor, expression);
                    break;
            }

            await effect;
        }

        private static string GetExpression(DialogueLineData line)
        {
            return string.IsNullOrEmpty(line.expression) ? null : line.expression;
        }

        private void OnAdvance()
        {
            // The first press finishes revealing the text and a second press advances; a press
            // while neither is true does nothing.
            if (view.dialogueBox.isRevealingText)
                view.dialogueBox.FullyRevealText();
            else if (view.dialogueBox.isWaitingToAdvance)
                view.dialogueBox.Advance();
        }

        private void OnSkip()
        {
            // Ignored if the conversation was started as not skippable or nothing is playing.
            if (canSkip && skipSource != null)
            {
                Debug.Log($"DialogueOverlayController skipped conversation \"{GlobalGameData.I.dialogueManager.currentlyPlayingId}\"");
                skipSource.Cancel();
            }
        }
    }
}
