/*
 * Runs a save picker as a task. ChooseSave builds one panel per save, selects the first and
 * returns a pending task. Clicking a panel changes the details shown; load completes the task with
 * the selected save and close completes it with null. Both of these remove the panels and
 * listeners, then hide the menu.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Galnefen.SaveSystem
{
    public class SaveMenuView : MonoBehaviour
    {
        public SavePanelView panelPrefab;
        public Transform panelContainer;
        public SaveDetailsView detailsView;
        public Button loadButton;
        public Button closeButton;

        private readonly List<SavePanelView> panels = new List<SavePanelView>();
        private VoSave selectedSave;
        private TaskCompletionSource<VoSave> choice;

        public static string FormatSaveDate(VoSave save)
        {
            // numericDatetime is read as DateTime ticks, and the invariant culture keeps the text
            // the same in every locale.
            return new DateTime(save.metadata.numericDatetime).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }

        // Lists the saves and completes with the one loaded, or null when the menu is closed
        public Task<VoSave> ChooseSave(IEnumerable<VoSave> saves)
        {
            choice = new TaskCompletionSource<VoSave>();
            gameObject.SetActive(true);

            foreach (VoSave save in saves)
            {
                SavePanelView panel = Instantiate(panelPrefab, panelContainer);
                panel.name = save.metadata.name;
                panel.gameObject.SetActive(true);
                panel.SetSave(save);
                panel.button.onClick.AddListener(() => Select(save));
                panels.Add(panel);
            }

            // With no saves, FirstOrDefault is null, so load is disabled and details are hidden,
            // leaving only close.
            Select(saves.FirstOrDefault());
            loadButton.onClick.AddListener(OnClickLoad);
            closeButton.onClick.AddListener(OnClickClose);

            return choice.Task;
        }

        private void Select(VoSave save)
        {
            selectedSave = save;
            loadButton.interactable = save != null;
            detailsView.gameObject.SetActive(save != null);
            if (save != null)
                detailsView.SetSave(save);
        }

        private void OnClickLoad()
        {
            if (selectedSave != null)
                Finish(selectedSave);
        }

        private void OnClickClose()
        {
            Finish(null);
        }

        private void Finish(VoSave save)
        {
            // Removing these listeners keeps the next ChooseSave from adding a second copy that
            // would fire twice.
            loadButton.onClick.RemoveListener(OnClickLoad);
            closeButton.onClick.RemoveListener(OnClickClose);

            foreach (SavePanelView panel in panels)
                Destroy(panel.gameObject);
            panels.Clear();

            gameObject.SetActive(false);
            // TrySetResult does not throw on a task that is already completed.
            choice.TrySetResult(save);
        }
    }
}
