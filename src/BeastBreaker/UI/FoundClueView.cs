/*
 * Shows the found-clue panel. Resolve fills in the description and icon for the clue expedition,
 * plays the display sound if one is set, and opens the view. It then waits for input on the close
 * button and closes the view, and its task ends only after the close finishes.
 */
using BeastBreaker.Data;
using BeastBreaker.AssetManagement;
using FMODUnity;
using System;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;
using UnityEngine.UI;
using Galnefen;
using Galnefen.Localization;

namespace BeastBreaker.UI
{
    public class FoundClueView : OpenCloseView
    {
        public Action onContinue;

        public ToggleButton closeButton;

        public GameObject particlePrefab;

        [EventRef]
        public string displaySound;

        public Image icon;
        public TextView descriptionField;

        protected override void Awake()
        {
            base.Awake();
            // Gives the canvas the main camera as its render camera.
            GetComponent<Canvas>().worldCamera = Camera.main;
        }

        public async Task Resolve(ExpeditionData clueExpedition)
        {
            // Hidden first so the panel is not shown while it is being filled in, before Open
            // runs.
            gameObject.SetActive(false);

            await SetClueExpedition(clueExpedition);
            if (!string.IsNullOrEmpty(displaySound))
            {
                SoundController.I.PlayOneShot(displaySound);
            }
            await Open();

            await GalnefenInput.I.WaitForAnyInput(closeButton);

            await Close();
        }

        public override void OnOpenStart()
        {
            if (particlePrefab != null)
            {
                Instantiate(particlePrefab);
            }
        }

        public async Task SetClueExpedition(ExpeditionData clueExpedition)
        {
            icon.enabled = false;

            // The clue count picks the text. With count 3, cluesFound 0 gives the first-time text,
            // 1 gives the middle text and 2 gives the last-time text. With count 1, 0 matches the
            // first branch.
            string description = null;
            if (clueExpedition.cluesFound == 0)
            {
                description = clueExpedition.quest.clues.firstTimeDescription;
            }
            else if (clueExpedition.cluesFound == clueExpedition.quest.clues.count - 1)
            {
                description = clueExpedition.quest.clues.lastTimeDescription;
            }
            else
            {
                description = clueExpedition.quest.clues.middleTimeDescription;
            }

            // If the chosen text is empty, the first-time description is used instead.
            if (string.IsNullOrEmpty(description))
            {
                description = clueExpedition.quest.clues.firstTimeDescription;
            }

            descriptionField.SetString(description);

            var iconReference = clueExpedition.nextClueIcon;
            // The icon loads through a callback and is not awaited. It stays hidden until the
            // sprite arrives, which can be after the panel is open.
            BBAssetManager.I.Load<Sprite>(iconReference, asset => {
                icon.sprite = asset;
                icon.enabled = true;
            }, BBAssetGroup.Image, "icon for clue for quest \"" + clueExpedition.quest.name + "\"");
        }
    }
}
