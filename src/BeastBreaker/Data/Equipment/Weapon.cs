/*
 * A weapon asset of one type and size that fills a run of consecutive slots, starting at
 * firstSlot, and lists its abilities.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BeastBreaker.Data.Equipment
{
    public class Weapon : Equipment
    {
        public WeaponType weaponType;
        public EquipmentSize size;
        [Tooltip("First of the weapon type's 4 slots that this weapon fills: 0 for a kit, 0 or 2 for a part, 0-3 for a component")]
        public int firstSlot;
        [Tooltip("One ability per slot")]
        public AbilityData[] abilities;

        public IEnumerable<int> GetAllSlots()
        {
            // For example, a Medium weapon with firstSlot 2 yields slots 2 and 3; any size other
            // than Large or Medium counts as one slot.
            int slotCount = size == EquipmentSize.Large ? 4 : size == EquipmentSize.Medium ? 2 : 1;
            return Enumerable.Range(firstSlot, slotCount);
        }

        public IList<AbilityDataInstance> GetAllAbilityInstances(bool isUpgraded)
        {
            // Each call builds new instances, and all of them share the given upgraded flag.
            return abilities.Select(x => new AbilityDataInstance { data = x, isUpgraded = isUpgraded }).ToList();
        }
    }
}
