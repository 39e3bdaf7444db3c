/*
 * Every instance it creates stays in one list, which Spawn and DespawnAll share.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker
{
    // Spawns copies of its prefab under itself, reusing despawned (inactive) ones
    public class PrefabPool : MonoBehaviour
    {
        public GameObject prefab;

        readonly List<GameObject> instances = new List<GameObject>();

        public T Spawn<T>() where T : Component
        {
            // Removes entries destroyed elsewhere; Unity's overloaded == treats a destroyed object
            // as null.
            instances.RemoveAll(x => x == null);
            // activeSelf checks only the instance's own flag, not whether the pool object is
            // active.
            var instance = instances.Find(x => !x.activeSelf);
            if (instance == null)
            {
                instance = Instantiate(prefab, transform, false);
                instances.Add(instance);
            }

            instance.SetActive(true);
            // Returns null when the prefab has no T component, and the instance stays active
            // either way.
            return instance.GetComponent<T>();
        }

        public void DespawnAll()
        {
            foreach (var instance in instances)
            {
                if (instance != null)
                    instance.SetActive(false);
            }
        }
    }
}
