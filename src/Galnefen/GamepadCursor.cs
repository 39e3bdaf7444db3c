/*
 * Each frame, moves this transform by a named action's 2D value times speed and frame time, so
 * speed is in units per second at full deflection.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Galnefen
{
    public class GamepadCursor : MonoBehaviour
    {
        public string moveAction = "UI/Navigate";
        public float speed = 10f;

        void Update()
        {
            Vector2 move = InputSystem.actions.FindAction(moveAction).ReadValue<Vector2>();
            transform.position += new Vector3(move.x, move.y, 0f) * speed * Time.deltaTime;
        }
    }
}
