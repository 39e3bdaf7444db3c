using TMPro;
using UnityEngine;

namespace Galnefen.Localization
{
    // Shows a localized string (formatted with its arguments) on the TMP_Text of its object
    public class TextView : MonoBehaviour
    {
        [SerializeField] string key;
        object[] arguments = new object[0];
        TMP_Text _text;

        /// <summary>
        /// Fetched lazily from the same object and then cached.
        /// </summary>
        public TMP_Text text => _text != null ? _text : (_text = GetComponent<TMP_Text>());

        public string localizedString
        {
            get => key;
            set
            {
                key = value;
                // Setting the key this way clears the arguments from any earlier SetString.
                arguments = new object[0];
                Refresh();
            }
        }

        public void SetString(string key, params object[] args)
        {
            this.key = key;
            arguments = args;
            Refresh();
        }

        public void SetArguments(params object[] args)
        {
            arguments = args;
            Refresh();
        }

        async void Refresh()
        {
            // with no key set, the text the object holds is the key
            if (string.IsNullOrEmpty(key)) key = text.text;
            // The key taken from the text is stored, so later refreshes look it up again instead
            // of using the localized output as a key.
            text.text = await Localizer.GetString(key, arguments);
        }
    }
}
