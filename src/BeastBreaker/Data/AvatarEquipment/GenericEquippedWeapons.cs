/*
 * Maps each equipped weapon to the index it was given, and keeps the weapons from sharing any
 * slot.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data.Equipment;

namespace BeastBreaker.Data.AvatarEquipment
{
    // The weapons equipped in the 4 slots of one weapon type
    public class GenericEquippedWeapons
    {
        private readonly Dictionary<Weapon, int> weaponIndexes = new Dictionary<Weapon, int>();

        /// <summary>
        /// Ordered by first slot, so slot 0 comes first.
        /// </summary>
        public IEnumerable<Weapon> weapons => weaponIndexes.Keys.OrderBy(x => x.firstSlot);

        public void Equip(Weapon weapon, int index)
        {
            // Drops every weapon whose slots overlap the new one, including the same weapon, which
            // is then added again with the new index. For example, a Large weapon at slot 0
            // removes a Medium at 0 and a Small at 2. ToList copies the matches before any are
            // removed.
            foreach (Weapon other in weaponIndexes.Keys.Where(x => x.GetAllSlots().Intersect(weapon.GetAllSlots()).Any()).ToList()) {
                weaponIndexes.Remove(other);
            }

            weaponIndexes[weapon] = index;
        }

        public void Clear() => weaponIndexes.Clear();

        public int GetIndex(Weapon weapon)
        {
            // Returns -1 for a weapon that is not equipped.
            return weaponIndexes.TryGetValue(weapon, out int index) ? index : -1;
        }

        public List<EquippedWeaponSlot> GetEquippedSlots(AvatarEquipmentData equipment)
        {
            return weapons.Select(x => new EquippedWeaponSlot {
                weapon = x,
                slot = x.firstSlot,
                index = weaponIndexes[x],
                isWeaponUpgraded = equipment.IsEquipmentUpgraded(x),
                isWeaponNew = equipment.IsWeaponNew(x)
            }).ToList();
        }
    }
}
