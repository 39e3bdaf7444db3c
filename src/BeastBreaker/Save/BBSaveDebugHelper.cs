/*
 * Holds a save menu view and save assets assigned in the Inspector.
 */
using UnityEngine;
using Galnefen.SaveSystem;

namespace BeastBreaker.Save
{
    public class BBSaveDebugHelper : MonoBehaviour
    {
        [SerializeField] private SaveMenuView view;
        [SerializeField] private BBSaveAsset[] saves;
    }
}
