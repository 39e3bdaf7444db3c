/*
 * An integer amount with an optional floor at zero and an optional cap. It raises onChangeAmount
 * only when a set really changes the stored value.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Resources
{
    public class Resource
    {
        public event Action<ResourceChangeRecord> onChangeAmount;

        // -1 means no maximum
        private readonly int max;
        private readonly bool allowNegative;

        private int _amount;
        public int amount
        {
            get => _amount;
            set
            {
                // For example, with max 10 and allowNegative false, setting -3 stores 0 and
                // setting 15 stores 10.
                int newAmount = allowNegative ? value : Mathf.Max(0, value);
                // Any negative max turns the cap off.
                if (max >= 0) {
                    newAmount = Mathf.Min(max, newAmount);
                }

                // A write that clamps to the current value raises no event.
                if (newAmount == _amount) {
                    return;
                }

                var record = new ResourceChangeRecord { previousAmount = _amount, newAmount = newAmount };
                _amount = newAmount;
                onChangeAmount?.Invoke(record);
            }
        }

        public Resource(int amount, int max, bool allowNegative)
        {
            this.max = max;
            this.allowNegative = allowNegative;
            // The constructor neither clamps nor raises the event, so a starting amount outside
            // the range stays until the next set.
            _amount = amount;
        }

        /// <summary>
        /// Reads amount; casting a null Resource throws NullReferenceException.
        /// </summary>
        public static explicit operator int(Resource resource) => resource.amount;
    }
}
