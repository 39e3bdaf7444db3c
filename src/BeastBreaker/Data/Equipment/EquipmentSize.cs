/*
 * Weapon sizes: Weapon.GetAllSlots gives Small 1 slot, Medium 2 and Large 4.
 */
namespace BeastBreaker.Data.Equipment
{
    public enum EquipmentSize
    {
        Small,
        Medium,
        Large
    }
}
