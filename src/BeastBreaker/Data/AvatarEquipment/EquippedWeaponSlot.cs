/*
 * One row built by GenericEquippedWeapons.GetEquippedSlots: the weapon, its first slot, the stored
 * index and the upgraded and new flags.
 */
using BeastBreaker.Data.Equipment;

namespace BeastBreaker.Data.AvatarEquipment
{
    public class EquippedWeaponSlot
    {
        public Weapon weapon;
        public int slot;
        public int index;
        public bool isWeaponUpgraded;
        public bool isWeaponNew;
    }
}
