/*
 * Drives one dialogue portrait through two animators. Its own Animator plays the enter, swap and
 * leave transitions. The Animator on the sprite collection's parent plays expression triggers,
 * while the collection is told which expression and facing to draw. Each conversation method sets
 * isOnScreen, fires a trigger and waits about as long as the clip that starts, so a caller can
 * sequence actors by awaiting them. Awake must run before expression or isFacingRight is set,
 * because it creates the hash cache and finds both animators.
 */
using BeastBreaker.Data;
using BeastBreaker.Characters;
using BeastBreaker.AssetManagement;
using UnityAsync;
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BeastBreaker.Dialogue
{
    [RequireComponent(typeof(Animator))]
    public class DialogueActor : MonoBehaviour
    {
        [Header("Children")]
        [SerializeField] private RectTransform offset;
        /// <summary>
        /// Sprite collection for the expressions; the Animator on its parent transform receives the
        /// expression triggers.
        /// </summary>
        [SerializeField] private CharacterSpriteCollection actor;
        
        [FMODUnity.EventRef]
        public string textTone;

        [HideInInspector]
        public DialogueSideOfScreen preferredSide;
        [HideInInspector]
        public string displayName;
        [HideInInspector]
        public float actorHeight = 1f;

        private Animator animator;
        private Animator actorAnimator;

        /// <summary>
        /// Hashed once per type so the Animator calls skip string lookups.
        /// </summary>
        private static readonly int START_CONVO_HASH = Animator.StringToHash("StartConversation");
        private static readonly int JOIN_CONVO_HASH = Animator.StringToHash("JoinConversation");
        private static readonly int SWAP_IN_HASH = Animator.StringToHash("SwapIn");
        private static readonly int SWAP_OUT_HASH = Animator.StringToHash("SwapOut");
        private static readonly int LEAVE_CONVO_HASH = Animator.StringToHash("LeaveConversation");
        private static readonly int END_CONVO_HASH = Animator.StringToHash("EndConversation");
        private static readonly int IS_FACING_RIGHT_HASH = Animator.StringToHash("IsFacingRight");
        private static readonly int EXPRESSION_BUMP_HASH = Animator.StringToHash("ExpressionBump");
        
        private static readonly int DEFAULT_EXPRESSION_HASH = Animator.StringToHash("Default");
        /// <summary>
        /// Maps expression names to trigger hashes. A name the actor animator has no parameter for
        /// maps to the Default hash, so each name is scanned only once.
        /// </summary>
        private Dictionary<string, int> expressionHashes;

        private string _expression;
        private bool _isFacingRight;

        public bool isOnScreen { get; private set; }

        public string expression
        {
            get
            {
                return _expression;
            }

            set
            {
                // Setting the current expression again does nothing, and no bump plays.
                if (_expression != value)
                {
                    if (!expressionHashes.ContainsKey(value))
                    {
                        bool paramExists = false;
                        foreach (var param in actorAnimator.parameters)
                        {
                            if (param.name == value)
                            {
                                paramExists = true;
                                break;
                            }
                        }

                        if (paramExists)
                            expressionHashes[value] = Animator.StringToHash(value);
                        else
                            expressionHashes[value] = DEFAULT_EXPRESSION_HASH;
                    }

                    // Only an actor on screen bumps; off-screen changes are silent.
                    if (isOnScreen)
                        Bump();

                    _expression = value;
                    actor.SetExpression(_expression, _isFacingRight, false);
                    actorAnimator.SetTrigger(expressionHashes[value]);
                }
            }
        }

        public bool isFacingRight
        {
            get
            {
                return _isFacingRight;
            }

            set
            {
                if (_isFacingRight != value)
                {
                    _isFacingRight = value;
                    actor.SetExpression(_expression, _isFacingRight, false);
                    actorAnimator.SetBool(IS_FACING_RIGHT_HASH, _isFacingRight);
                    // A negative x scale mirrors the whole actor when it faces left.
                    transform.localScale = new Vector3(isFacingRight ? 1 : -1, 1, 1);
                }
            }
        }

        private void Awake()
        {
            animator = GetComponent<Animator>();
            actorAnimator = actor.transform.parent.GetComponent<Animator>();
            expressionHashes = new Dictionary<string, int>();
            preferredSide = DialogueSideOfScreen.Left;
            
            isOnScreen = false;
            _expression = null;
            _isFacingRight = true;
            actor.assetGroup = BBAssetGroup.Dialogue;
        }

        /// <summary>
        /// Marks the actor on screen before the animation starts, so expression changes made while
        /// it enters already bump.
        /// </summary>
        public async Task StartConversation()
        {
            isOnScreen = true;
            animator.SetTrigger(START_CONVO_HASH);
            await WaitForAnimationToFinish();
        }

        public async Task JoinConversation()
        {
            isOnScreen = true;
            animator.SetTrigger(JOIN_CONVO_HASH);
            await WaitForAnimationToFinish();
        }

        public async Task SwapIn()
        {
            isOnScreen = true;
            animator.SetTrigger(SWAP_IN_HASH);
            await WaitForAnimationToFinish();
        }
        
        public async Task SwapOut()
        {
            // Cleared before the exit animation, so expression changes during the exit no longer
            // bump.
            isOnScreen = false;
            animator.SetTrigger(SWAP_OUT_HASH);
            await WaitForAnimationToFinish();
        }

        public async Task LeaveConversation()
        {
            isOnScreen = false;
            animator.SetTrigger(LEAVE_CONVO_HASH);
            await WaitForAnimationToFinish();
        }

        public async Task EndConversation()
        {
            isOnScreen = false;
            animator.SetTrigger(END_CONVO_HASH);
            await WaitForAnimationToFinish();
        }

        public void SetScale(float scale)
        {
            // The root keeps unit size with only the facing sign. The scale goes on the offset: x
            // takes the facing sign, and y and z keep their current signs. Example: facing left,
            // scale 2, offset scale (1, -1, 1) gives offset (-2, -2, 2).
            transform.localScale = new Vector3(isFacingRight ? 1 : -1, 1, 1);
            offset.transform.localScale = new Vector3(
                (isFacingRight ? 1 : -1) * scale, 
                Mathf.Sign(offset.transform.localScale.y) * scale, 
                Mathf.Sign(offset.transform.localScale.z) * scale
            );
        }

        public void Bump()
        {
            animator.SetTrigger(EXPRESSION_BUMP_HASH);
        }

        /// <summary>
        /// Reads the clip now playing on layer 0 and waits for its length, or 0.1 s if there is
        /// none. A 0.5 s clip waits 0.01 s plus 0.49 s, about 0.5 s in all.
        /// </summary>
        private async Task WaitForAnimationToFinish()
        {
            await Await.Seconds(0.01f);  // This seems to be needed for the next statement to run properly.

            var infoArray = animator.GetCurrentAnimatorClipInfo(0);
            await Await.Seconds((infoArray == null || infoArray.Length == 0) || infoArray[0].clip == null ? 0.1f : infoArray[0].clip.length - 0.01f);  // 0.01f is short enough to be < frame time at 60fps
        }

        public async Task PreloadExpressions(DialogueData conversation)
        {
            // Preloads every sprite in the collection.
            await actor.PreloadAll();
        }

        // Debug

        private void OnDrawGizmos()
        {
            // Draws a 1000-unit horizontal yellow line through the actor as an editor baseline.
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position + new Vector3(-500, 0, 0), transform.position + new Vector3(500, 0, 0));
        }
    }
}
