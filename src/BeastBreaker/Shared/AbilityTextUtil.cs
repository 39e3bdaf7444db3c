/*
 * Turns ability description text into rich text for tooltips. Each bracketed variable name is
 * replaced with its calculated value for the given upgrade state. The value is wrapped in a style
 * that marks whether it is below, above or equal to the variable's base value.
 */
using System.Text.RegularExpressions;
using BeastBreaker.Data;

namespace BeastBreaker.Shared
{
    public static class AbilityTextUtil
    {
        public static string BuildTooltipString(AbilityVariableData variableData, string str, bool isUpgraded)
        {
            var result = str;
            // The pattern captures everything between a '[' and the next ']', e.g. "Deals [Damage]
            // damage" yields Damage. Matches come from the string as it was before any
            // replacement, so the Replace calls below don't change what is iterated.
            foreach (Match match in Regex.Matches(result, @"\[([^]]*)\]"))
            {
                var variableName = match.Groups[1].Value;
                // A captured name that itself starts with '[' (from text such as "[[x]") is left
                // unreplaced.
                if (variableName[0] == '[') continue;

                var baseValue = variableData.GetVariable(variableName).GetBaseValue(isUpgraded);
                var value = variableData.CalculateVariable(variableName, isUpgraded);

                // Highlight values changed from their base
                var format = "<style=\"Normal\">{0}</style>";
                if (value < baseValue)
                {
                    format = "<style=\"VarDec\">{0}</style>";
                }
                else if (value > baseValue)
                {
                    format = "<style=\"VarInc\">{0}</style>";
                }

                // Replace swaps every occurrence of the full bracketed token. A variable repeated
                // in the text is therefore formatted on its first match, and its later matches
                // find nothing left to replace.
                result = result.Replace(match.Groups[0].Value, string.Format(format, value));
            }
            return result;
        }
    }
}
