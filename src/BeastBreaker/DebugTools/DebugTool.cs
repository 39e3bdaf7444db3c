/*
 * Base class for debug tools. Each tool supplies a name and says whether it behaves as a toggle,
 * reads cursor position and click state through its owning view controller, and overrides Execute
 * and Update as needed.
 */
using BeastBreaker.DebugTools;
using UnityEngine;
using Galnefen;

namespace BeastBreaker.DebugTools
{
    public abstract class DebugTool
    {
        /// <summary>
        /// Set once by the constructor; cursorPosition and IsClicked both forward to it.
        /// </summary>
        protected DebugToolViewController viewController;

        public Vector2 cursorPosition => viewController.cursorPosition;

        public abstract string name { get; }
        public abstract bool isToggle { get; }

        protected DebugTool(DebugToolViewController viewController)
        {
            this.viewController = viewController;
        }

        public virtual void Execute()
        {
        }

        public virtual void Update()
        {
        }

        public bool IsClicked()
        {
            return viewController.IsClicked();
        }
        
        /// <summary>
        /// True only when a mouse is in use and the input layer reports no current pointer.
        /// </summary>
        public bool IsMouseOverUI()
        {
            return PlatformState.isUsingMouse && GalnefenInput.I.currentPointer == null;
        }
    }
}
