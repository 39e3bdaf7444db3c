using UnityEngine;

namespace Galnefen
{
    // A value per level that grows linearly: baseValue at level 1, plus increment per level after it
    public class LinearTable : ScriptableObject
    {
        public int baseValue = 100;
        public int increment = 50;

        public int GetValue(int level)
        {
            return baseValue + increment * (level - 1);
        }
    }
}
