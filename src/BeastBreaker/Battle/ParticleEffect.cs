/*
 * Turns emission on and off for every ParticleSystem on this object and its children, and reports
 * once when they have all gone quiet. Play enables emission and starts tracking. StopEmitting
 * disables emission so the remaining particles can die out. Update polls isAlive every frame and,
 * once nothing is left, stops tracking, invokes onFinish and, if selfDestruct is set, destroys the
 * GameObject. Awake fills the system array, so Play and StopEmitting fail if called before it.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Battle
{
    [RequireComponent(typeof(ParticleSystem))]
    // Meant to normally manage a child ParticleSystem
    public class ParticleEffect : MonoBehaviour
    {
        [SerializeField] private bool disableLoopingInGame;  // It would be reasonable to require this to be true during Awake
        [SerializeField] private bool removeAnimatorInGame;  // It would be reasonable to require this to be true during Awake
        [SerializeField] private bool selfDestruct;

        /// <summary>
        /// Invoked once each time a Play run ends, on the frame the effect is found no longer
        /// alive.
        /// </summary>
        public Action onFinish;

        private ParticleSystem[] particleSystems;
        private bool isPlaying;
        private bool isEmitting;

        /// <summary>
        /// A system counts only if IsAlive is true and it is either still emitting or still has
        /// particles, so a looping system that has stopped emitting and has emptied counts as
        /// finished.
        /// </summary>
        public bool isAlive
        {
            get
            {
                if (particleSystems == null)
                    return false;

                for (int i = 0; i < particleSystems.Length; i++)
                {
                    if (particleSystems[i].IsAlive())
                    {
                        if (isEmitting || particleSystems[i].particleCount > 0)
                            return true;
                    }
                }
                
                return false;
            }
        }

        public void Awake()
        {
            // Includes the ParticleSystem on this GameObject itself, which RequireComponent
            // guarantees, so the array is never empty.
            particleSystems = GetComponentsInChildren<ParticleSystem>();
            isPlaying = false;
            isEmitting = false;

            if (disableLoopingInGame)
            {
                foreach (var ps in particleSystems)
                {
                    // The main module is a struct handle into the native system, so setting loop
                    // through this local copy still changes the system.
                    var main = ps.main;
                    main.loop = false;
                }
            }
            
            if (removeAnimatorInGame)
            {
                var animator = gameObject.GetComponent<Animator>();
                if (animator != null)
                    Destroy(animator);
            }
        }

        private void Update()
        {
            if (isPlaying && !isAlive)
            {
                // Cleared before onFinish runs so the callback fires only once per Play, and a
                // handler that calls Play again restarts tracking.
                isPlaying = false;

                onFinish?.Invoke();

                if (selfDestruct)
                    Destroy(gameObject);
            }
        }

        public void Play()
        {
            foreach (var ps in particleSystems)
            {
                var emission = ps.emission;
                emission.enabled = true;
            }

            isPlaying = true;
            isEmitting = true;
        }

        public void StopEmitting()
        {
            isEmitting = false;

            foreach (var ps in particleSystems)
            {
                var emission = ps.emission;
                emission.enabled = false;
            }
        }
    }
}
