// Stand-in for Unity's UnityEngine.MonoBehaviour: life cycle messages (by reflection, see EngineLoop) and coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!", this);
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines() => EngineLoop.coroutines.RemoveAll(c => c.owner == this);

        internal override void ResetState() => awoken = enableCalled = started = false;

        internal void Enable()
        {
            if (!gameObject.activeInHierarchy || EngineLoop.suspended > 0) return;
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            if (enabled && !enableCalled && !destroyed)
            {
                enableCalled = true;
                EngineLoop.Send(this, "OnEnable");
            }
        }

        internal void Disable(bool destroying)
        {
            if (enableCalled)
            {
                enableCalled = false;
                EngineLoop.Send(this, "OnDisable");
            }
            if (destroying || !gameObject.activeInHierarchy) StopAllCoroutines();
            if (destroying && awoken) EngineLoop.Send(this, "OnDestroy");
        }
    }
}
