/*
 * Shows one Resource's amount in a text field and follows its changes until another resource, the
 * unknown display or destruction detaches it.
 */
using TMPro;
using UnityEngine;

namespace BeastBreaker.Resources
{
    public class ResourceView : MonoBehaviour
    {
        public TMP_Text amountText;
        public string unknownString = "?";

        private Resource resource;

        public void SetResource(Resource resource)
        {
            // Detaching first means switching resources leaves no handler on the old one, and
            // setting the same resource again does not subscribe twice.
            Unsubscribe();
            this.resource = resource;
            resource.onChangeAmount += OnChangeAmount;
            amountText.text = resource.amount.ToString();
        }

        public void DisplayUnknown()
        {
            Unsubscribe();
            // After this, later changes no longer reach the text.
            amountText.text = unknownString;
        }

        private void OnChangeAmount(ResourceChangeRecord record)
        {
            amountText.text = record.newAmount.ToString();
        }

        private void Unsubscribe()
        {
            if (resource != null) {
                resource.onChangeAmount -= OnChangeAmount;
                resource = null;
            }
        }

        /// <summary>
        /// Detaching on destroy stops the resource from calling into a destroyed view.
        /// </summary>
        private void OnDestroy() => Unsubscribe();
    }
}
