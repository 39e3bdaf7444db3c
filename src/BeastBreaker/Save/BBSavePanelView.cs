/*
 * Extends a save list panel to show the save's snapshot sprite, loaded asynchronously from a
 * SaveSnapshots component.
 */
using UnityEngine.UI;
using Galnefen.SaveSystem;

namespace BeastBreaker.Save
{
    public class BBSavePanelView : SavePanelView
    {
        public SaveSnapshots snapshots;

        public override async void SetSave(VoSave save)
        {
            base.SetSave(save);
            
            if (snapshots == null)
            {
                // Passing true includes inactive parents in the search; index 0 is the nearest
                // match.
                snapshots = GetComponentsInParent<SaveSnapshots>(true)[0];
            }

            snapshotImage.sprite = await snapshots.GetSnapshot(save.metadata.snapshot);
        }
    }
}
