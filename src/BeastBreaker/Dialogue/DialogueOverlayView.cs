/*
 * Drives a Unity dialogue overlay that stages up to two actors on the left and right of the
 * screen, feeds lines to a dialogue box, and plays backgrounds, screen shakes, sprite overlays,
 * music and one-shot sounds. A caller opens the view, calls StartConversation to place the first
 * actors, then uses SpeakLine, MoveActorOnScreen/MoveActorOffScreen and PlayEffect for each step,
 * and finishes with EndConversation and Close. The onScreenActors dictionary holds the two slots
 * and is shared by every staging method. Whenever the slots change, a target actor scale is
 * computed from the tallest actor, and Update eases all on-screen actors toward it each frame.
 * Player input reaches the caller only through the onAdvance and onSkip callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Characters;
using BeastBreaker.Data;
using FMODUnity;
using UnityAsync;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using Galnefen;

namespace BeastBreaker.Dialogue
{


    /// <summary>
    /// The Animator plays the Open/Close transitions and supplies the clip length that Open and
    /// Close wait on.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(CanvasScaler))]
    public class DialogueOverlayView : MonoBehaviour
    {

        /// <summary>
        /// Multiplies each actor's actorHeight before it is compared with minActorHeight in
        /// CheckForActorScaleChange.
        /// </summary>
        [Header("Tweaks")]
        public float globalActorScale = 0.5f;
        /// <summary>
        /// Floor on the effective height, so the target actor scale is never above 1 / 2.5 = 0.4.
        /// </summary>
        public float minActorHeight = 2.5f;
        /// <summary>
        /// Length of the scale tween in seconds; the easing finishes 0.6 s before this timer runs
        /// out, so the actors then hold at the target size.
        /// </summary>
        public float ActorScaleChangeDuration = 2.2f;
        /// <summary>
        /// The value -1 means no dialogue music is playing; StartMusic, QuietMusic and Cleanup all
        /// check against this value.
        /// </summary>
        private MusicTrack currentDialogueMusic = (MusicTrack)(-1);


        /// <summary>
        /// Raised by the continue button and by the UI/Submit action while the view is open; the
        /// caller decides what advancing means.
        /// </summary>
        public Action onAdvance;
        /// <summary>
        /// Raised when the hold on skipInteraction completes.
        /// </summary>
        public Action onSkip;

        [Header("Children")]
        [SerializeField] public DialogueBox dialogueBox;
        [SerializeField] public RectTransform leftSide;
        [SerializeField] public RectTransform center;
        [SerializeField] public RectTransform rightSide;
        [SerializeField] private Button continueButton;
        [SerializeField] private Image backgroundImage;
        /// <summary>
        /// Each shaker receives the same ShakeDefinition when ShakeScreen runs.
        /// </summary>
        [SerializeField] private VoShake[] shakers;
        /// <summary>
        /// Sprite collection used to show full-screen overlays, keyed by the DialogueOverlayId
        /// name.
        /// </summary>
        [SerializeField] private CharacterSpriteCollection dialogueEffects;
        /// <summary>
        /// Open/close animation for the overlay sprite; StartConversation closes it instantly so an
        /// old overlay never carries over.
        /// </summary>
        [SerializeField] private OpenCloseView overlayView;
        [SerializeField] private HoldInteraction skipInteraction;

        [Header("Backgrounds")]
        [SerializeField] private AssetReferenceSprite backgroundOutside;
        [SerializeField] private AssetReferenceSprite backgroundHearth;
        [SerializeField] private AssetReferenceSprite backgroundKitchen;
        [SerializeField] private AssetReferenceSprite backgroundForge;
        [SerializeField] private AssetReferenceSprite backgroundCellar;
        [SerializeField] private AssetReferenceSprite backgroundForest;
        [SerializeField] private AssetReferenceSprite backgroundSwamp;
        [SerializeField] private AssetReferenceSprite backgroundBeach;
        [SerializeField] private AssetReferenceSprite backgroundDesert;
        [SerializeField] private AssetReferenceSprite backgroundMountain;
        [SerializeField] private AssetReferenceSprite backgroundCastle;

        [Header("Sounds")]
        [SerializeField][EventRef] private string soundBeastRoar;
        [SerializeField][EventRef] private string soundBeastStomp;
        [SerializeField][EventRef] private string soundAnvil;
        [SerializeField][EventRef] private string soundAlchemillaRecording;
        [SerializeField][EventRef] private string soundCannon;
        [SerializeField][EventRef] private string soundCollapse;

        [SerializeField][EventRef] private string soundBushRustle;
        [SerializeField][EventRef] private string soundEarthquake;
        [SerializeField][EventRef] private string soundSplash;

        [Header("Effects")]
        [SerializeField] private ShakeDefinition shake;
        [SerializeField] private ShakeDefinition smallShake;
        [SerializeField] private ShakeDefinition longShake;

        private Animator animator;
        private CanvasScaler canvasScaler;

        /// <summary>
        /// Holds only the Left and Right keys, which are added in Awake with null values. Indexing
        /// with any other side, such as Auto, throws, so every index must be resolved to Left or
        /// Right first.
        /// </summary>
        private Dictionary<DialogueSideOfScreen, DialogueActor> onScreenActors;
        /// <summary>
        /// Most recent speaker; SpeakLine bumps an actor only when this changes, and OnEnable
        /// clears it so the first line after re-enabling always bumps.
        /// </summary>
        private DialogueActor lastActor;
        /// <summary>
        /// Scale tween state: actorScale is applied every frame and moves from actorScaleStart to
        /// actorScaleTarget while actorScaleChangeTimeLeft counts down.
        /// </summary>
        private float actorScale, actorScaleStart, actorScaleTarget, actorScaleChangeTimeLeft;

        private DialogueActor leftActor
        {
            get => onScreenActors[DialogueSideOfScreen.Left];
            set => onScreenActors[DialogueSideOfScreen.Left] = value;
        }
        private DialogueActor rightActor
        {
            get => onScreenActors[DialogueSideOfScreen.Right];
            set => onScreenActors[DialogueSideOfScreen.Right] = value;
        }

        /// <summary>
        /// Last background set; GetCurrentMusicTrack reads it to pick the track that music effects
        /// fade.
        /// </summary>
        private DialogueBackground background;

        /// <summary>
        /// Caches components, creates the two empty actor slots and starts at full scale with no
        /// tween running.
        /// </summary>
        private void Awake()
        {
            animator = GetComponent<Animator>();
            canvasScaler = GetComponent<CanvasScaler>();

            onScreenActors = new Dictionary<DialogueSideOfScreen, DialogueActor>();
            onScreenActors.Add(DialogueSideOfScreen.Left, null);
            onScreenActors.Add(DialogueSideOfScreen.Right, null);

            actorScale = 1;
            actorScaleStart = 1;
            actorScaleTarget = 1;
            actorScaleChangeTimeLeft = 0;

            // Loads made through dialogueEffects are then tracked under the Dialogue asset group.
            dialogueEffects.assetGroup = BBAssetGroup.Dialogue;

            // Keeps the overlay invisible until the Open animation changes the canvas alpha.
            GetComponent<CanvasGroup>().alpha = 0;
        }

        private void OnEnable()
        {
            lastActor = null;

            // The listener is a new lambda on each enable, so OnDisable clears it with
            // RemoveAllListeners, which also drops any other runtime listeners on the button.
            continueButton.onClick.AddListener(() => { onAdvance?.Invoke(); });
            skipInteraction.onCompleteHold += OnConfirmSkip;
        }

        private void OnDisable()
        {
            continueButton.onClick.RemoveAllListeners();
            skipInteraction.onCompleteHold -= OnConfirmSkip;
        }

        static readonly int OpenHash = Animator.StringToHash("Open");
        static readonly int CloseHash = Animator.StringToHash("Close");

        /// <summary>
        /// Set before the open animation and cleared before the close animation, so Submit counts
        /// only between those calls.
        /// </summary>
        bool isOpen = false;

        private void Update()
        {
            if(isOpen)
            {
                if (GalnefenInput.I.IsActionTriggered("UI/Submit"))
                {
                    onAdvance?.Invoke();
                }
            }

            if(actorScaleChangeTimeLeft > 0)
            {
                actorScaleChangeTimeLeft = Mathf.Max(0, actorScaleChangeTimeLeft - Time.deltaTime);
                // With duration 2.2, the value (timeLeft - 0.6) / 1.6 runs from 1 to 0. At
                // timeLeft 2.2 the progress is 0, at 1.4 it is 0.5, and at 0.6 or below it clamps
                // to 1. Smooth(2) then eases that progress before the lerp.
                actorScale = Mathf.Lerp(actorScaleStart, actorScaleTarget, Mathf.Clamp01(1 - (actorScaleChangeTimeLeft - 0.6f) / (ActorScaleChangeDuration - 0.6f)).Smooth(2));
            }

            // The scale is pushed to both actors every frame, even with no tween running, so a
            // newly placed actor takes the current scale at once.
            if(leftActor != null)
            {
                leftActor.SetScale(actorScale);
            }
            if (rightActor != null)
            {
                rightActor.SetScale(actorScale);
            }
        }

        /// <summary>
        /// Enables the Image and fires the Open trigger, then waits roughly one clip length so
        /// callers can await the transition.
        /// </summary>
        public async Task Open()
        {
            isOpen = true;

            animator.SetTrigger(OpenHash);


            GetComponent<Image>().enabled = true;

            await WaitForAnimationToFinish();
        }

        /// <summary>
        /// The Image is hidden at once, while the rest fades with the Close animation, which is
        /// then awaited.
        /// </summary>
        public async Task Close()
        {
            isOpen = false;

            animator.SetTrigger(CloseHash);
            GetComponent<Image>().enabled = false;


            await WaitForAnimationToFinish();
        }

        /// <summary>
        /// Maps the background enum to its sprite reference; Workshop uses the forge sprite. A
        /// value not matched here leaves the sprite null, which clears and hides the image.
        /// </summary>
        public async Task SetBackground(DialogueBackground background)
        {
            AssetReferenceSprite sprite = null;

            switch (background)
            {
                case DialogueBackground.Outside:
                    sprite = backgroundOutside;
                    break;
                case DialogueBackground.Cellar:
                    sprite = backgroundCellar;
                    break;
                case DialogueBackground.Hearth:
                    sprite = backgroundHearth;
                    break;
                case DialogueBackground.Workshop:
                    sprite = backgroundForge;
                    break;
                case DialogueBackground.Kitchen:
                    sprite = backgroundKitchen;
                    break;
                case DialogueBackground.Forest:
                    sprite = backgroundForest;
                    break;
                case DialogueBackground.Swamp:
                    sprite = backgroundSwamp;
                    break;
                case DialogueBackground.Beach:
                    sprite = backgroundBeach;
                    break;
                case DialogueBackground.Desert:
                    sprite = backgroundDesert;
                    break;
                case DialogueBackground.Mountains:
                    sprite = backgroundMountain;
                    break;
                case DialogueBackground.Castle:
                    sprite = backgroundCastle;
                    break;
            }

            // Stored before the await, so GetCurrentMusicTrack already sees the new background
            // while the sprite is loading.
            this.background = background;
            backgroundImage.sprite = sprite != null ? await BBAssetManager.I.Load<Sprite>(sprite, BBAssetGroup.Dialogue, $"{background} dialogue background sprite") : null;
            backgroundImage.enabled = sprite != null;
        }

        /// <summary>
        /// Hides any overlay, then places both actors directly in their slots without the join
        /// animation and facing toward the centre. A null argument clears that slot. The scale
        /// snaps with no tween, and both actors' StartConversation tasks run concurrently.
        /// </summary>
        public async Task StartConversation(DialogueActor leftActor, string leftActorExpression, DialogueActor rightActor, string rightActorExpression)
        {
            dialogueEffects.Hide();
            overlayView.CloseInstantly();

            List<Task> tasks = new List<Task>();

            this.leftActor = leftActor;
            if (leftActor != null)
            {
                leftActor.transform.SetParent(leftSide, false);
                leftActor.transform.localPosition = new Vector3(0, 0, 0);
                leftActor.preferredSide = DialogueSideOfScreen.Left;
                leftActor.gameObject.SetActive(true);
                leftActor.isFacingRight = true;
                leftActor.expression = leftActorExpression;
                tasks.Add(leftActor.StartConversation());
            }

            this.rightActor = rightActor;
            if (rightActor != null)
            {
                rightActor.transform.SetParent(rightSide, false);
                rightActor.transform.localPosition = new Vector3(0, 0, 0);
                rightActor.preferredSide = DialogueSideOfScreen.Right;
                rightActor.gameObject.SetActive(true);
                rightActor.isFacingRight = false;
                rightActor.expression = rightActorExpression;
                tasks.Add(rightActor.StartConversation());
            }

            // The true argument makes the first frame already use the final scale for these
            // actors.
            CheckForActorScaleChange(true);

            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Shows one line. It first stages the actor (see MoveActorOnScreen), then sets the speaker
        /// name and text together, and opens the box if needed. It bumps the actor only when the
        /// speaker changed, and awaits ResolveTextLine with the actor's tone. Cancellation is
        /// checked after staging and after opening the box; once the text is resolving, the line
        /// runs to the end.
        /// </summary>
        public async Task SpeakLine(DialogueActor actor, string nameOverrideLocalizationKey, string localizedTextKey, string expression, DialogueSideOfScreen side,
            CancellationToken cancellationToken = default)
        {
            await MoveActorOnScreen(actor, expression, side, cancellationToken);

            if (cancellationToken.IsCancellationRequested)
                return;

            // The speaker argument is the override key when one is given, otherwise displayName;
            // the flag is true when the actor stands on the right side.
            await Task.WhenAll(new Task[]
            {
                dialogueBox.SetSpeaker(nameOverrideLocalizationKey == null ? actor.displayName : nameOverrideLocalizationKey, !actor.isFacingRight),
                dialogueBox.SetText(localizedTextKey)
            });

            if (!dialogueBox.isOpen)
            {
                await dialogueBox.Open();
            }

            if (cancellationToken.IsCancellationRequested)
                return;

            if (lastActor != actor)
            {
                actor.Bump();
                lastActor = actor;
            }

            await dialogueBox.ResolveTextLine(actor.textTone);
        }

        /// <summary>
        /// Places an actor on a side. Auto is resolved in this order: the side the actor already
        /// holds, then its preferredSide, then Left if the right slot is empty, otherwise Right.
        /// For example, a new actor with preferredSide Auto and an occupied right slot resolves to
        /// Right and swaps out the actor there.
        /// </summary>
        public async Task MoveActorOnScreen(DialogueActor actor, string expression, DialogueSideOfScreen side,
            CancellationToken cancellationToken = default)
        {
            if (side == DialogueSideOfScreen.Auto)
            {
                if (actor.Equals(leftActor))
                    side = DialogueSideOfScreen.Left;
                else if (actor.Equals(rightActor))
                    side = DialogueSideOfScreen.Right;
                else if (actor.preferredSide != DialogueSideOfScreen.Auto)
                    side = actor.preferredSide;
                else
                    side = rightActor == null ?
                        DialogueSideOfScreen.Left :
                        DialogueSideOfScreen.Right;
            }

            // When the actor changes sides, it leaves its old slot fully, and that is awaited
            // before it appears on the new side.
            if (side == DialogueSideOfScreen.Left && actor.Equals(rightActor))
            {
                rightActor = null;
                await actor.LeaveConversation();
            }

            if (side == DialogueSideOfScreen.Right && actor.Equals(leftActor))
            {
                leftActor = null;
                await actor.LeaveConversation();
            }

            // If cancelled here after a side change, the actor has left its old slot and holds no
            // slot at all.
            if (cancellationToken.IsCancellationRequested)
                return;

            actor.gameObject.SetActive(true);

            if (expression != null)
                actor.expression = expression;
            actor.preferredSide = side;
            actor.isFacingRight = side == DialogueSideOfScreen.Left;
            actor.transform.SetParent(side == DialogueSideOfScreen.Left ? leftSide : rightSide, false);
            actor.transform.localPosition = new Vector3(0, 0, 0);
            // An empty slot plays JoinConversation, and a slot held by another actor plays SwapOut
            // and SwapIn together. If the actor already holds the slot, only expression, facing
            // and parent are refreshed, with no animation. The scale target is updated before the
            // animations so the tween runs alongside them.
            if (onScreenActors[side] == null)
            {
                onScreenActors[side] = actor;
                CheckForActorScaleChange();
                await actor.JoinConversation();
            }
            else if (!onScreenActors[side].Equals(actor))
            {
                DialogueActor leaving = onScreenActors[side];
                onScreenActors[side] = actor;
                CheckForActorScaleChange();
                await Task.WhenAll(new Task[] { leaving.SwapOut(), actor.SwapIn() });
            }
        }

        /// <summary>
        /// Casts 1 and 2 to DialogueSideOfScreen to visit the two slots, so it depends on Left and
        /// Right having those values. For the slot holding this actor, it clears the slot, runs the
        /// leave animation together with closing the dialogue box, and starts the rescale only
        /// after both finish.
        /// </summary>
        public async Task MoveActorOffScreen(DialogueActor actor, CancellationToken cancellationToken = default)
        {
            for (int i = 1; i <= 2; i++)
            {
                DialogueSideOfScreen side = (DialogueSideOfScreen)i;
                if (onScreenActors[side] == actor)
                {
                    onScreenActors[side] = null;
                    await Task.WhenAll(new Task[] { actor.LeaveConversation(), dialogueBox.Close() });
                    CheckForActorScaleChange();
                }
            }
        }
        /// <summary>
        /// Unlike the actor overload, this one leaves the dialogue box open; an empty slot does
        /// nothing.
        /// </summary>
        public async Task MoveActorOffScreen(DialogueSideOfScreen side)
        {
            if (onScreenActors[side] != null)
            {
                DialogueActor actor = onScreenActors[side];
                onScreenActors[side] = null;
                await actor.LeaveConversation();
                CheckForActorScaleChange();
            }
        }

        public void ChangeExpression(DialogueActor actor, string expression)
        {
            actor.expression = expression;
        }

        /// <summary>
        /// The meaning of enumData depends on the effect: an overlay id, a music track or a sound
        /// id. Music effects return at once without waiting for the fades. StartMusic stops any
        /// earlier dialogue music, fades the scene track to 0 and plays the new track. EndMusic
        /// fades the scene track back to 1 and stops the dialogue track. QuietMusic silences both
        /// without starting anything.
        /// </summary>
        public async Task PlayEffect(DialogueEffectType effect, int enumData = -1)
        {
            switch (effect)
            {
                case DialogueEffectType.Shake: await ShakeScreen(0); break;
                case DialogueEffectType.SmallShake: await ShakeScreen(1); break;
                case DialogueEffectType.LongShake: await ShakeScreen(2); break;
                case DialogueEffectType.SetOverlay: await ShowOverlay((DialogueOverlayId)enumData); break;
                case DialogueEffectType.ClearOverlay: await ClearOverlay(); break;
                case DialogueEffectType.StartMusic:
                    if(currentDialogueMusic != (MusicTrack)(-1))
                    {
                        SoundController.I.StopMusic(currentDialogueMusic);
                    }
                    SoundController.I.SetMusicVolumeSmooth(GetCurrentMusicTrack(), 0);
                    SoundController.I.PlayMusic((MusicTrack)enumData);
                    currentDialogueMusic = (MusicTrack)enumData;
                    break;
                case DialogueEffectType.EndMusic:
                    SoundController.I.SetMusicVolumeSmooth(GetCurrentMusicTrack(), 1);
                    SoundController.I.StopMusic(currentDialogueMusic);
                    currentDialogueMusic = (MusicTrack)(-1);
                    break;
                case DialogueEffectType.QuietMusic:
                    if (currentDialogueMusic != (MusicTrack)(-1))
                    {
                        SoundController.I.StopMusic(currentDialogueMusic);
                    }

                    SoundController.I.SetMusicVolumeSmooth(GetCurrentMusicTrack(), 0);
                    currentDialogueMusic = (MusicTrack)(-1);
                    break;
                case DialogueEffectType.PlaySound:
                    string sound = null;
                    // A sound id not listed here leaves sound as null before PlayOneShot.
                    switch ((DialogueSoundId)enumData)
                    {
                        case DialogueSoundId.Roar: sound = soundBeastRoar; break;
                        case DialogueSoundId.Stomp: sound = soundBeastStomp; break;
                        case DialogueSoundId.Anvil: sound = soundAnvil; break;
                        case DialogueSoundId.AlchemillaRecording: sound = soundAlchemillaRecording; break;
                        case DialogueSoundId.Cannon: sound = soundCannon; break;
                        case DialogueSoundId.Collapse: sound = soundCollapse; break;
                        case DialogueSoundId.BushRustle: sound = soundBushRustle; break;
                        case DialogueSoundId.Earthquake: sound = soundEarthquake; break;
                        case DialogueSoundId.Splash: sound = soundSplash; break;
                    }
                    SoundController.I.PlayOneShot(sound);
                     break;
            }
        }

        /// <summary>
        /// Id 1 picks smallShake and id 2 picks longShake; any other id uses the default shake. The
        /// wait adds 0.5 s past the shake duration.
        /// </summary>
        public async Task ShakeScreen(int shakeId)
        {
            ShakeDefinition shake = this.shake;

            if (shakeId == 1)
                shake = smallShake;
            else if (shakeId == 2)
                shake = longShake;

            foreach (var shaker in shakers)
            {
                shaker.Shake(shake, 1f);
            }

            await Await.Seconds(shake.duration + 0.5f);
        }

        /// <summary>
        /// The enum name is the sprite key. The sprite is preloaded and set before the view opens,
        /// so the open animation already shows it.
        /// </summary>
        public async Task ShowOverlay(DialogueOverlayId id)
        {
            string overlayId = id.ToString();
            await dialogueEffects.Preload(overlayId);
            dialogueEffects.SetExpression(overlayId, true, true);
            await overlayView.Open();
        }

        /// <summary>
        /// Hides the sprite only after the close animation, so it stays visible while fading out.
        /// </summary>
        public async Task ClearOverlay()
        {
            await overlayView.Close();
            dialogueEffects.Hide();
        }

        /// <summary>
        /// In the pre-credits case, cleanup is started without being awaited, so this returns at
        /// once and the dialogue music keeps playing.
        /// </summary>
        public async Task EndConversation()
        {
            if (GlobalGameData.I.dialogueManager.isPreCredits)
            {
                CreditsCleanup();
            }
            else
            {
                await Cleanup(true);
            }
        }

        /// <summary>
        /// Ends both actors, closes the box and optionally ends the music, all concurrently. The
        /// actor slots keep their references; StartConversation overwrites both.
        /// </summary>
        private async Task Cleanup(bool doStopMusic)
        {
            List<Task> tasks = new List<Task>();

            if (leftActor != null)
            {
                tasks.Add(leftActor.EndConversation());
            }

            if (rightActor != null)
            {
                tasks.Add(rightActor.EndConversation());
            }

            if (dialogueBox.isOpen)
            {
                tasks.Add(dialogueBox.Close());
            }

            if(doStopMusic && currentDialogueMusic != (MusicTrack)(-1))
            {
                tasks.Add(PlayEffect(DialogueEffectType.EndMusic));
            }

            await Task.WhenAll(tasks);
        }

        /// <summary>
        /// Declared async void so EndConversation can start it without waiting. It delays one
        /// second and then cleans up while leaving the music running.
        /// </summary>
        private async void CreditsCleanup()
        {
            await Await.Seconds(1);

            await Cleanup(false);
        }

        /// <summary>
        /// On the Outside background the fade always targets MusicTrack.Outside; elsewhere it uses
        /// whatever track SoundController reports as current.
        /// </summary>
        private MusicTrack GetCurrentMusicTrack()
        {
            if(background != DialogueBackground.Outside)
            {
                return SoundController.I.GetCurrentMusicTrack();
            }

            return MusicTrack.Outside;
        }

        /// <summary>
        /// The short first wait gives the animator a frame to take the trigger and report the new
        /// clip. It then waits the clip length minus that 0.01 s, or 0.1 s if no clip is found. For
        /// a 0.5 s clip the total is 0.01 + 0.49 seconds.
        /// </summary>
        private async Task WaitForAnimationToFinish()
        {
            await Await.Seconds(0.01f);

            var states = animator.GetCurrentAnimatorClipInfo(0);
            await Await.Seconds(states == null || states.Length == 0 || states[0].clip == null ? 0.1f : states[0].clip.length - 0.01f);
        }

        /// <summary>
        /// The target scale is 1 divided by the tallest scaled actor height, floored at
        /// minActorHeight. For example, heights 8 and 3 with globalActorScale 0.5 give 4 and 1.5,
        /// so the height is 4 and the target 0.25. Heights 3 and 4 give 1.5 and 2, so the floor of
        /// 2.5 applies and the target is 0.4. A new tween starts from the current actorScale, so an
        /// interrupted tween carries on from where it was.
        /// </summary>
        private void CheckForActorScaleChange(bool applyImmediately = false)
        {
            float height = minActorHeight;
            if (leftActor != null)
            {
                height = Mathf.Max(height, leftActor.actorHeight * globalActorScale);
            }
            if (rightActor != null)
            {
                height = Mathf.Max(height, rightActor.actorHeight * globalActorScale);
            }

            float newTarget = 1 / height;
            if (actorScaleTarget != newTarget)
            {
                actorScaleStart = actorScale;
                actorScaleTarget = newTarget;
                if (applyImmediately)
                {
                    actorScale = newTarget;
                    actorScaleChangeTimeLeft = 0;
                }
                else
                {
                    actorScaleChangeTimeLeft = ActorScaleChangeDuration;
                }
            }
        }

        private void OnConfirmSkip()
        {
            onSkip?.Invoke();
        }
    }
}
