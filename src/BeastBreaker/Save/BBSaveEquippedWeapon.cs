/*
 * Pairs an equipped weapon's id with an integer index.
 */
using System;

namespace BeastBreaker.Save
{
    [Serializable]
    public class BBSaveEquippedWeapon
    {
        public string weapon;
        public int index;
    }
}
