/*
 * Serves as the central gate for reading named actions from the Input System's project-wide
 * actions, and any code can suspend those reads by holding disable requests. Its Update also
 * refreshes PlatformState each frame and turns off mouse mode when UI navigation is used.
 * WaitForConfirm and WaitForAnyInput let async code pause until a button's secondary confirm
 * fires; WaitForAnyInput also ends on submit, cancel or click.
 */
using System;
using System.Threading.Tasks;
using UnityAsync;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Galnefen
{
    // Created on first use (kept across scenes); a scene may also hold one, which then becomes I
    public class GalnefenInput : MonoBehaviour
    {
        static GalnefenInput instance;

        public static GalnefenInput I
        {
            get
            {
                if (instance == null)
                    new GameObject("GalnefenInput").AddComponent<GalnefenInput>();
                return instance;
            }
        }

        public PlayerInput playerInput { get; private set; }
        public GameObject currentPointer { get; set; }
        public bool isDisabled => disableRequests > 0;

        /// <summary>
        /// A count rather than a flag: input stays disabled until every AddDisableRequest has been
        /// matched by a removal, so two disablers need two removals.
        /// </summary>
        int disableRequests;

        /// <summary>
        /// A later instance destroys its own GameObject, so whichever instance woke first remains
        /// I, even when a scene brings its own.
        /// </summary>
        void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(gameObject);
            playerInput = GetComponent<PlayerInput>();
            if (playerInput == null)
                playerInput = gameObject.AddComponent<PlayerInput>();
        }

        void Update()
        {
            PlatformState.Update();
            if (IsActionTriggered("UI/Navigate"))
                PlatformState.isUsingMouse = false;
        }

        public void AddDisableRequest()
        {
            disableRequests++;
        }

        public void RemoveDisableRequest()
        {
            // Clamped at zero, so an extra removal does not make a later AddDisableRequest cancel
            // out; after it, one add still disables input.
            disableRequests = Mathf.Max(0, disableRequests - 1);
        }

        public bool IsActionTriggered(string actionPath)
        {
            return !isDisabled && IsTriggered(actionPath);
        }

        /// <summary>
        /// This ignores disable requests. An unknown path makes FindAction return null, so the
        /// .triggered read then throws.
        /// </summary>
        static bool IsTriggered(string actionPath) => InputSystem.actions.FindAction(actionPath).triggered;

        public bool IsCancelButtonDown() => IsActionTriggered("UI/Cancel");

        public bool IsConfirmButtonDown() => IsActionTriggered("UI/Submit");

        public Task WaitForConfirm(ToggleButton button) => WaitFor(button, () => false);

        public Task WaitForAnyInput(ToggleButton button)
        {
            // Calls IsTriggered directly, so submit, cancel and click end the wait even while
            // input is disabled.
            return WaitFor(button, () => IsTriggered("UI/Submit") || IsTriggered("UI/Cancel") || IsTriggered("UI/Click"));
        }

        async Task WaitFor(ToggleButton button, Func<bool> otherInput)
        {
            bool confirmed = false;
            Action onConfirm = () => confirmed = true;
            button.onConfirmSecondary += onConfirm;

            // skip the frame of the input that led here
            await Await.NextUpdate();
            await Await.Until(() => confirmed || otherInput());

            button.onConfirmSecondary -= onConfirm;
        }
    }
}
