/*
 * Lets each category have at most one focused group of toggle buttons, tracked in a static map
 * that all groups share. Focusing a group takes focus from the category's current holder and may
 * select its first interactable button. Losing focus deselects the selected button if it lies
 * under the group. Groups may register a priority instead: each frame, while their category has no
 * focus, the active registered group with the highest priority claims it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galnefen
{
    public class ToggleButtonGroup : MonoBehaviour
    {
        static readonly Dictionary<string, ToggleButtonGroup> focused = new Dictionary<string, ToggleButtonGroup>();
        /// <summary>
        /// Priority for each group waiting for automatic focus; an entry stays until it is
        /// unregistered, even while its group is inactive.
        /// </summary>
        static readonly Dictionary<ToggleButtonGroup, int> pending = new Dictionary<ToggleButtonGroup, int>();

        public string category = "Default";
        public bool autoFocus = true;

        public bool isFocused => GetFocusedGroup(category) == this;

        void Update()
        {
            // The active pending group with the highest priority takes the focus when its category has none
            if (!IsAnythingFocused(category) && pending.ContainsKey(this))
            {
                // Only a registered, active group reaches this, so the sequence holds at least
                // this group and First cannot fail. OrderByDescending is stable, so ties go to the
                // group the dictionary lists first.
                var top = pending.Keys.Where(x => x != null && x.category == category && x.gameObject.activeInHierarchy)
                    .OrderByDescending(x => pending[x]).First();
                if (top == this)
                    Focus();
            }
        }

        void OnDisable()
        {
            LoseFocus();
        }

        public void Focus()
        {
            var other = GetFocusedGroup(category);
            if (other != null && other != this)
                other.LoseFocus();

            focused[category] = this;

            if (autoFocus)
            {
                var first = GetComponentsInChildren<ToggleButton>().FirstOrDefault(x => x.interactable);
                if (first != null)
                    first.Select();
            }
        }

        public void LoseFocus()
        {
            if (!isFocused)
                return;

            focused.Remove(category);

            var button = ToggleButton.selected;
            if (button != null && button.GetComponentsInParent<ToggleButtonGroup>(true).Contains(this))
                button.Deselect();
        }

        public static bool IsAnythingFocused(string category = "Default") => GetFocusedGroup(category) != null;

        public static ToggleButtonGroup GetFocusedGroup(string category = "Default")
        {
            return focused.TryGetValue(category, out var group) && group != null ? group : null;
        }

        public static void LoseFocusAll(string category = "Default")
        {
            var group = GetFocusedGroup(category);
            if (group != null)
                group.LoseFocus();
        }

        public static void RegisterPendingFocus(ToggleButtonGroup group, int priority)
        {
            pending[group] = priority;
        }

        public static void UnregisterPendingFocus(ToggleButtonGroup group)
        {
            pending.Remove(group);
        }
    }
}
