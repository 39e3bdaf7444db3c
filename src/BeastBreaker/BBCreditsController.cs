/*
 * Shows the credits as a blocking sequence. Resolve disables input, activates the object so
 * OnEnable hooks the view's continue event, then waits for that event. For the final scene it also
 * swaps the music and runs a post-credits conversation, then destroys itself and re-enables input.
 */
using System;
using System.Threading.Tasks;
using TMPro;
using UnityAsync;
using UnityEngine;
using UnityEngine.UI;
using Galnefen;
using Galnefen.AssetManagement;

namespace BeastBreaker
{
    public class BBCreditsController : AddressableMonoBehaviour
    {
        public BBCreditsView view;
        public Data.DialogueDataObj postCreditsConvo;
        private bool doContinue;

        private void Awake()
        {
            // Make sure view starts closed
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            view.onContinue += OnContinue;
        }

        private void OnDisable()
        {
            view.onContinue -= OnContinue;
        }

        public async Task Resolve(bool isFinalScene)
        {
            GalnefenInput.I.AddDisableRequest();

            if (isFinalScene)
                SoundController.I.PlayMusic(Data.MusicTrack.Music_17_GoodVibesCYBER);

            gameObject.SetActive(true);
            // Reset before opening so a continue from an earlier run can't end this one at once;
            // only OnContinue sets the flag.
            doContinue = false;
            await view.Open();
            await Await.Until(() => doContinue == true);
            await view.Close();

            if (isFinalScene)
            {
                SoundController.I.StopMusic(Data.MusicTrack.Music_17_GoodVibesCYBER);
                // Brings whatever track is now current back to full volume after the credits music
                // stops.
                SoundController.I.SetMusicVolumeSmooth(SoundController.I.GetCurrentMusicTrack(), 1f);

                var convo = GlobalGameData.I.dialogueManager.GetMetadata(postCreditsConvo.name);
                await GlobalGameData.I.dialogueManager.TriggerScript(convo);
            }

            Destroy(gameObject);
            GalnefenInput.I.RemoveDisableRequest();
        }

        private void OnContinue()
        {
            doContinue = true;
        }
    }
}
