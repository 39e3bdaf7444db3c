/*
 * Tracks the avatar's equipment: unlocked weapon types, equipped weapons per type, the armor set
 * and snail charms, the inventories, and the sets of upgraded, rewarded and completed items.
 * Equipped weapons live in one GenericEquippedWeapons per weapon type, which GetEquipped creates
 * on first use, so every per-type query goes through it. GetEquippedSlots passes this object along
 * so that each slot row can read its upgraded and new flags from the sets kept here. Inventories,
 * the unlock list and the equipped charms hold each item at most once.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker.Data.Equipment;
using UnityEngine;

namespace BeastBreaker.Data.AvatarEquipment
{
    public class AvatarEquipmentData
    {
        public List<WeaponType> unlockedWeapons = new List<WeaponType>();
        public WeaponType selectedWeapon { get; set; }
        /// <summary>
        /// The setter is private, so this changes only through EquipArmor; it stays null until an
        /// armor set is equipped.
        /// </summary>
        public ArmorSetData equippedArmorSet { get; private set; }
        /// <summary>
        /// A live view of the private list rather than a copy, so later EquipSnail calls show up in
        /// it.
        /// </summary>
        public IEnumerable<SnailCharmData> equippedSnails => snails;

        private readonly Dictionary<WeaponType, GenericEquippedWeapons> equippedWeapons = new Dictionary<WeaponType, GenericEquippedWeapons>();
        private readonly List<SnailCharmData> snails = new List<SnailCharmData>();

        private readonly List<Weapon> weaponInventory = new List<Weapon>();
        private readonly List<ArmorSetData> armorInventory = new List<ArmorSetData>();
        private readonly List<SnailCharmData> snailInventory = new List<SnailCharmData>();

        /// <summary>
        /// The type is written Data.Equipment.Equipment because plain Equipment inside this
        /// namespace resolves to the BeastBreaker.Data.Equipment namespace, not the class.
        /// </summary>
        private readonly HashSet<Data.Equipment.Equipment> upgradedEquipment = new HashSet<Data.Equipment.Equipment>();
        private readonly HashSet<Data.Equipment.Equipment> rewardedEquipment = new HashSet<Data.Equipment.Equipment>();
        private readonly HashSet<Weapon> completedWeapons = new HashSet<Weapon>();

        // Equipping

        public void EquipWeapon(Weapon weapon, int index)
        {
            // Equip removes any weapon of the same type whose slots overlap this one.
            GetEquipped(weapon.weaponType).Equip(weapon, index);
        }

        public void UnequipAllWeapons()
        {
            // Each per-type container is emptied but kept in the dictionary.
            foreach (var equipped in equippedWeapons.Values) {
                equipped.Clear();
            }
        }

        public void EquipArmor(ArmorSetData armorSet)
        {
            equippedArmorSet = armorSet;
        }

        public void EquipSnail(SnailCharmData snail)
        {
            // A charm that is already equipped is ignored, and the equip order is kept.
            if (!snails.Contains(snail)) {
                snails.Add(snail);
            }
        }

        /// <summary>
        /// Querying a type that was never equipped creates and stores an empty container for it.
        /// </summary>
        public IEnumerable<Weapon> GetEquippedWeapons(WeaponType weaponType) => GetEquipped(weaponType).weapons;

        /// <summary>
        /// Returns -1 when the weapon is not equipped.
        /// </summary>
        public int GetWeaponIndex(Weapon weapon) => GetEquipped(weapon.weaponType).GetIndex(weapon);

        public List<EquippedWeaponSlot> GetEquippedSlots(WeaponType weaponType) => GetEquipped(weaponType).GetEquippedSlots(this);

        private GenericEquippedWeapons GetEquipped(WeaponType weaponType)
        {
            if (!equippedWeapons.TryGetValue(weaponType, out GenericEquippedWeapons equipped)) {
                equipped = new GenericEquippedWeapons();
                equippedWeapons[weaponType] = equipped;
            }

            return equipped;
        }

        // Inventory

        public void UnlockWeapon(WeaponType weaponType)
        {
            if (!unlockedWeapons.Contains(weaponType)) {
                unlockedWeapons.Add(weaponType);
            }
        }

        public void AddToInventory(Data.Equipment.Equipment equipment)
        {
            // A switch on the runtime type: a null argument matches neither type pattern and falls
            // through to the default case.
            switch (equipment) {
                case Weapon weapon:
                    AddToWeaponInventory(weapon);
                    break;
                case ArmorSetData armorSet:
                    AddToArmorInventory(armorSet);
                    break;
                // Any other Equipment subclass is only logged, and nothing is added.
                default:
                    Debug.LogError($"Cannot add equipment \"{equipment}\" of unknown type to the inventory");
                    break;
            }
        }

        public void AddToWeaponInventory(Weapon weapon) => AddOnce(weaponInventory, weapon);

        public void AddToArmorInventory(ArmorSetData armorSet) => AddOnce(armorInventory, armorSet);

        public void AddToSnailInventory(SnailCharmData snail) => AddOnce(snailInventory, snail);

        /// <summary>
        /// A lazy filter, evaluated again on each enumeration.
        /// </summary>
        public IEnumerable<Weapon> GetWeaponInventory(WeaponType weaponType) => weaponInventory.Where(x => x.weaponType == weaponType);

        public IEnumerable<ArmorSetData> GetArmorInventory() => armorInventory;

        public IEnumerable<SnailCharmData> GetSnailInventory() => snailInventory;

        private static void AddOnce<T>(List<T> list, T item)
        {
            if (!list.Contains(item)) {
                list.Add(item);
            }
        }

        // Upgraded, rewarded and completed

        public void SetEquipmentUpgraded(Data.Equipment.Equipment equipment) => upgradedEquipment.Add(equipment);

        public bool IsEquipmentUpgraded(Data.Equipment.Equipment equipment) => upgradedEquipment.Contains(equipment);

        public void SetEquipmentRewarded(Data.Equipment.Equipment equipment) => rewardedEquipment.Add(equipment);

        public void SetWeaponCompleted(Weapon weapon) => completedWeapons.Add(weapon);

        // A weapon stays new until it has been used to complete a fight
        public bool IsWeaponNew(Weapon weapon) => !completedWeapons.Contains(weapon);

        public IEnumerable<Data.Equipment.Equipment> GetAllUpgradedEquipment() => upgradedEquipment;

        public IEnumerable<Data.Equipment.Equipment> GetAllRewardedEquipment() => rewardedEquipment;

        public IEnumerable<Weapon> GetAllCompletedWeapons() => completedWeapons;
    }
}
