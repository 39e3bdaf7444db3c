/*
 * Serializable tooltip content: a title, a description and a section list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace BeastBreaker.Data
{
    [Serializable]
    public class TooltipDetail
    {
        public string title;
        public string description;
        public List<TooltipSection> sections = new List<TooltipSection>();
    }
}
