using UnityEngine;
using UnityEngine.UI;

namespace Galnefen
{
    // Lays its children out again each time it is enabled
    public class VoLayoutGroup : MonoBehaviour
    {
        void OnEnable()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        }
    }
}
