/*
 * Base ScriptableObject for abilities with named integer variables, each holding a base value and
 * an upgraded value. Lookups compare names exactly and scan the list in order, so the first entry
 * with a matching name wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Data
{
    public abstract class AbilityVariableData : ScriptableObject
    {
        [Serializable]
        public class Variable
        {
            public string name;
            public int baseValue;
            public int upgradedValue;

            public int GetBaseValue(bool isUpgraded)
            {
                return isUpgraded ? upgradedValue : baseValue;
            }
        }

        public List<Variable> variables = new List<Variable>();

        public Variable GetVariable(string variableName)
        {
            // A missing name logs an error and returns null to the caller.
            var variable = variables.Find(x => x.name == variableName);
            if (variable == null)
            {
                Debug.LogError($"No variable named \"{variableName}\" in {name}!");
            }
            return variable;
        }

        protected bool HasVariable(string variableName)
        {
            return variables.Exists(x => x.name == variableName);
        }

        // The value after modifiers; the data alone has none, battle-time abilities override this
        public virtual int CalculateVariable(string variableName, bool isUpgraded)
        {
            // If the name is missing, GetVariable logs and returns null, and the GetBaseValue call
            // then throws a NullReferenceException.
            return GetVariable(variableName).GetBaseValue(isUpgraded);
        }
    }
}
