/*
 * Settings objects by category name; GetObject throws on an absent key or a mismatched type.
 */
using System.Collections.Generic;

namespace Galnefen
{
    public class SettingsState
    {
        public readonly Dictionary<string, object> categories = new Dictionary<string, object>();

        public T GetObject<T>(string key)
        {
            return (T)categories[key];
        }
    }
}
