/*
 * Shows a save's name and its date, formatted by SaveMenuView.FormatSaveDate; SetSave is virtual
 * so subclasses can show more.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galnefen.SaveSystem
{
    public class SaveDetailsView : MonoBehaviour
    {
        public TMP_Text nameText;
        public TMP_Text dateText;
        public Image snapshotImage;

        public virtual void SetSave(VoSave save)
        {
            nameText.text = save.metadata.name;
            dateText.text = SaveMenuView.FormatSaveDate(save);
        }
    }
}
