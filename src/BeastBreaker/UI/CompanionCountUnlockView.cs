/*
 * Shows the unlock panel for a higher companion count. The data string "2" or "3" picks which
 * level object is active and which text is shown.
 */
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using UnityEngine;
using UnityEngine.UI;
using Galnefen.Localization;
using System.Threading.Tasks;

namespace BeastBreaker.UI
{
    public class CompanionCountUnlockView : GenericUnlockView
    {
        public string level2Text;
        public string level3Text;
        public GameObject level2;
        public GameObject level3;
        public TextView textField;

        /// <summary>
        /// Does no asynchronous work, so the task completes as soon as the method returns.
        /// </summary>
        public override async Task SetData(string data)
        {
            if (data == "2")
            {
                level2.SetActive(true);
                level3.SetActive(false);
                textField.SetString(level2Text);
            }
            else if (data == "3")
            {
                level3.SetActive(true);
                level2.SetActive(false);
                textField.SetString(level3Text);
            }
            else
            {
                // For any other string, the level objects and the text keep whatever state they
                // already had.
                Debug.LogError("Passed unexpected data!");
            }
        }
    }
}
