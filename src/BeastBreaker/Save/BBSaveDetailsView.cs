/*
 * Extends the save details panel to also show the save's snapshot image, fetched asynchronously
 * from a SaveSnapshots component found in a parent when none is assigned.
 */
using UnityEngine.UI;
using Galnefen.SaveSystem;

namespace BeastBreaker.Save
{
    public class BBSaveDetailsView : SaveDetailsView
    {
        public SaveSnapshots snapshots;
        VoSave shownSave;

        public override async void SetSave(VoSave save)
        {
            base.SetSave(save);
            shownSave = save;

            if (snapshots == null)
            {
                snapshots = GetComponentInParent<SaveSnapshots>();
            }

            var snapshot = await snapshots.GetSnapshot(save.metadata.snapshot);
            // If SetSave ran again while this snapshot loaded, shownSave no longer matches, so the
            // outdated sprite is dropped.
            if (shownSave == save)
            {
                snapshotImage.sprite = snapshot;
            }
        }
    }
}
