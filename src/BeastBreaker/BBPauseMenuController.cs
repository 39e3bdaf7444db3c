/*
 * Pause menu hook that shows or hides its abandon button by activating its GameObject.
 */
using UnityEngine;
using Galnefen;

namespace BeastBreaker
{
    public class BBPauseMenuController : MonoBehaviour
    {
        [SerializeField] private ToggleButton abandonButton;
        public void ToggleAbandonButton(bool isEnabled) => abandonButton.gameObject.SetActive(isEnabled);
    }
}
