/*
 * A titled block of text inside a TooltipDetail.
 */
using System;

namespace BeastBreaker.Data
{
    [Serializable]
    public class TooltipSection
    {
        public string title;
        public string description;

        /// <summary>
        /// Declaring the two-argument constructor removes the implicit one, so this keeps new
        /// TooltipSection() and object initializers available.
        /// </summary>
        public TooltipSection()
        {
        }

        public TooltipSection(string title, string description)
        {
            this.title = title;
            this.description = description;
        }
    }
}
