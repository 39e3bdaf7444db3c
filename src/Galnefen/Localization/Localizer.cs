using System.Collections.Generic;
using System.Threading.Tasks;

namespace Galnefen.Localization
{
    public static class Localizer
    {
        // key -> text of the current language; a key with no entry is shown as it is
        public static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static Task<string> GetString(string key, params object[] args)
        {
            string text = key != null && strings.TryGetValue(key, out var entry) ? entry : key;
            return Task.FromResult(args.Length > 0 ? string.Format(text, args) : text);
        }
    }
}
