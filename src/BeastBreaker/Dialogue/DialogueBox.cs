/*
 * Runs a dialogue panel. It opens and closes the panel with Animator triggers and shows a
 * localized speaker name on the left or the right. It reveals localized rich text one character at
 * a time, playing a tone for each character and pausing after punctuation. A caller first runs
 * SetText, which lays out, vertically centres and hides the text, then awaits ResolveTextLine.
 * That method scrolls the text in and then waits until Advance clears isWaitingToAdvance.
 * FullyRevealText and Advance are called from outside while ResolveTextLine runs, and the public
 * flags show which phase it is in.
 */
using FMODUnity;
using System;
using System.Threading.Tasks;
using TMPro;
using UnityAsync;
using UnityEngine;
using Galnefen.Localization;

namespace BeastBreaker.Dialogue
{
    [RequireComponent(typeof(Animator))]
    public class DialogueBox : MonoBehaviour
    {
        /// <summary>
        /// Characters per second. A character appears once accumulated frame time reaches 1/75 s
        /// (about 0.0133 s), so at 60 fps (0.0167 s frames) one appears every frame, and the rate
        /// never exceeds one per frame.
        /// </summary>
        private static readonly float TEXT_SCROLL_SPEED                 = 75f;
        private static readonly float NONTERMINAL_PUNCTUATION_PAUSE     = 0.15f;
        private static readonly float TERMINAL_PUNCTUATION_PAUSE        = 0.45f;
        private static readonly int OPEN_HASH                           = Animator.StringToHash("Open");
        private static readonly int CLOSE_HASH                          = Animator.StringToHash("Close");
        private static readonly int IS_BLIP_VISIBLE_HASH                = Animator.StringToHash("IsBlipVisible");


        /// <summary>
        /// The FMOD event played for each revealed character when ResolveTextLine gets a null or
        /// empty tone.
        /// </summary>
        [SerializeField]
        [EventRef]
        private string defaultTextTone;


        [Header("Children")]
        [SerializeField]
        private GameObject leftSpeakerName;
        [SerializeField]
        private TMP_Text leftSpeakerNameText;
        [SerializeField]
        private GameObject rightSpeakerName;
        [SerializeField]
        private TMP_Text rightSpeakerNameText;
        [SerializeField]
        private TMP_Text dialogueText;

        private Animator animator;
        private TextView localizedDialogueText;
        private RectTransform dialogueTextTransform;
        /// <summary>
        /// Text with tags removed. ResolveTextLine indexes it with maxVisibleCharacters to find the
        /// character just shown and to look ahead.
        /// </summary>
        private string plainText;
        /// <summary>
        /// TextMeshPro's character count after layout; revealing stops at this target.
        /// </summary>
        private int numCharacters;

        public bool isOpen                  { get; private set; }
        public bool isRevealingText         { get; private set; }
        public bool isWaitingToAdvance      { get; private set; }



        private void Awake()
        {
            this.animator = GetComponent<Animator>();
            this.plainText = "";
            this.numCharacters = 0;
            this.isOpen = false;
            this.isRevealingText = false;
            this.isWaitingToAdvance = false;
            this.dialogueTextTransform = dialogueText.GetComponent<RectTransform>();
        }



        public async Task Open()
        {
            this.isOpen = true;
            // Resetting the opposite trigger keeps an earlier, still pending Close from firing
            // right after Open.
            this.animator.SetTrigger(OPEN_HASH);
            this.animator.ResetTrigger(CLOSE_HASH);
            await WaitForAnimationToFinish();
        }



        public async Task Close()
        {
            this.isOpen = false;
            this.animator.SetTrigger(CLOSE_HASH);
            this.animator.ResetTrigger(OPEN_HASH);
            await WaitForAnimationToFinish();
        }



        /// <summary>
        /// The other side's name is hidden before awaiting localization, so the two names are never
        /// shown together.
        /// </summary>
        public async Task SetSpeaker(string localizedTextKey, bool isOnRightSide)
        {
            if (isOnRightSide)
            {
                leftSpeakerName.SetActive(false);
                rightSpeakerNameText.text = await Localizer.GetString(localizedTextKey);
                rightSpeakerName.SetActive(true);
            }
            else
            {
                rightSpeakerName.SetActive(false);
                leftSpeakerNameText.text = await Localizer.GetString(localizedTextKey);
                leftSpeakerName.SetActive(true);
            }
        }



        public async Task SetText(string localizedTextKey)
        {
            string text = await Localizer.GetString(localizedTextKey);

            //Strip rich text tags to get the plain text
            plainText = "";
            bool tagMode = false;
            for (int i = 0; i < text.Length; i++)
            {
                // A '<' starts a tag only when a '>' follows it somewhere later. For example, "Hi
                // <b>there</b>" gives "Hi there", while a lone "a<b" stays as it is.
                if (text[i].Equals('<') && text.IndexOf('>', i) > i)
                {
                    tagMode = true;
                }
                else if (tagMode && text[i].Equals('>'))
                {
                    tagMode = false;
                }
                else if (!tagMode)
                {
                    plainText += text[i].ToString();
                }
            }

            //Set text
            dialogueText.text = text;
            // All characters must be visible while measuring so that line count and rendered size
            // cover the whole text.
            dialogueText.maxVisibleCharacters = 99999;
            // Resets the top offset from the previous line so the rect height below is the
            // unshifted box height.
            dialogueTextTransform.offsetMax = new Vector2(dialogueTextTransform.offsetMax.x, 0f);
            dialogueText.ForceMeshUpdate();
            dialogueText.alignment = (dialogueText.textInfo.lineCount > 1) ? TextAlignmentOptions.TopLeft : TextAlignmentOptions.Top;
            Vector2 textSize = dialogueText.GetRenderedValues();
            float textboxHeight = dialogueTextTransform.rect.height;
            // Moves the top edge down by half the unused height to centre the text. For a 100-high
            // box and 40-high text, offsetMax.y becomes -30.
            dialogueTextTransform.offsetMax = new Vector2(dialogueTextTransform.offsetMax.x, (textboxHeight - textSize.y) / -2f);

            //Get count of renderable characters and, and hide all text
            numCharacters = dialogueText.textInfo.characterCount;
            dialogueText.maxVisibleCharacters = 0;
        }



        public async Task ResolveTextLine(string textTone = null)
        {
            //Set defaults
            if (string.IsNullOrEmpty(textTone))
            {
                textTone = defaultTextTone;
            }

            //Scroll text
            isRevealingText = true;
            float time = 0f;
            while (dialogueText.maxVisibleCharacters < numCharacters)
            {
                time += Time.deltaTime;
                // Time is reset after each reveal, so leftover fractions are dropped instead of
                // carried over.
                if (Mathf.FloorToInt(TEXT_SCROLL_SPEED * time) > 0)
                {
                    time = 0f;
                    // The loop body runs once; a continue ends it and skips the break check, and
                    // the outer while then re-tests the count.
                    for (int e = 0; e < 1; e++)
                    {
                        //Display one character
                        char c = plainText[dialogueText.maxVisibleCharacters];
                        dialogueText.maxVisibleCharacters++;
                        SoundController.I.PlayOneShot(textTone);

                        //Check if a pause should be in effect
                        if (IsPunctuation(c) && dialogueText.maxVisibleCharacters < numCharacters)
                        {
                            //No pause between consecutive exclamatory marks
                            if (IsExclamatoryPunctuation(c) &&
                                dialogueText.maxVisibleCharacters < plainText.Length &&
                                IsExclamatoryPunctuation(plainText[dialogueText.maxVisibleCharacters]))
                            {
                                // For "?!" the '?' gets no pause and the '!' gets the terminal
                                // pause.
                                continue;
                            }
                            await Await.Seconds(IsTerminalPunctuation(c) ? TERMINAL_PUNCTUATION_PAUSE : NONTERMINAL_PUNCTUATION_PAUSE);
                        }
                        else if (dialogueText.maxVisibleCharacters < numCharacters - 2 && plainText.Substring(dialogueText.maxVisibleCharacters, 3).Equals("..."))
                        {
                            // Pauses before a coming "...", for example after the 't' of
                            // "Wait...". Each dot but the last then pauses again as terminal
                            // punctuation.
                            await Await.Seconds(TERMINAL_PUNCTUATION_PAUSE);
                        }

                        //Stop once all characters are shown
                        if (dialogueText.maxVisibleCharacters >= numCharacters)
                        {
                            break;
                        }
                    }
                }

                //Wait for the next frame
                await Await.NextUpdate();
            }
            isRevealingText = false;

            await Await.Seconds(NONTERMINAL_PUNCTUATION_PAUSE);
            isWaitingToAdvance = true;
            animator.SetBool(IS_BLIP_VISIBLE_HASH, true);
            // Polls until Advance clears the flag; the blip stays visible until then.
            await Await.Until(() => !isWaitingToAdvance);
            animator.SetBool(IS_BLIP_VISIBLE_HASH, false);
        }



        public void FullyRevealText()
        {
            this.isRevealingText = false;
            // 99999 exceeds numCharacters, so ResolveTextLine's while loop ends when it next
            // checks.
            this.dialogueText.maxVisibleCharacters = 99999;
        }



        public void ClearText()
        {
            // maxVisibleCharacters, plainText and numCharacters keep their values; the next
            // SetText replaces them.
            this.dialogueText.text = "";
        }



        public void Advance()
        {
            this.isWaitingToAdvance = false;
        }



        private bool IsTerminalPunctuation(char c)
        {
            // '…' is the single ellipsis character and pauses like a period.
            return c.Equals('.') || IsExclamatoryPunctuation(c) || c.Equals('…');
        }

        private bool IsExclamatoryPunctuation(char c)
        {
            return c.Equals('!') || c.Equals('?');
        }

        private bool IsPunctuation(char c)
        {
            return c.Equals(',') || IsTerminalPunctuation(c);
        }

        private async Task WaitForAnimationToFinish()
        {
            // The short wait lets the triggered transition start before the current clip on layer
            // 0 is read. Without a clip, a 0.1 s fallback is used.
            await Await.Seconds(0.01f);
            AnimatorClipInfo[] clipInfo = this.animator.GetCurrentAnimatorClipInfo(0);
            await Await.Seconds((clipInfo != null && clipInfo.Length > 0 && clipInfo[0].clip != null) ?
                clipInfo[0].clip.length - 0.01f : 0.1f);
        }
    }
}
