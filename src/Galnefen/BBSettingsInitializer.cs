/*
 * Supplies a new BBSettings object whenever a fresh settings state is requested.
 */
using BeastBreaker;

namespace Galnefen
{
    public class BBSettingsInitializer : SettingsStateInitializer
    {
        public override SettingsState CreateFreshSettingsFile()
        {
            return new BBSettings();
        }
    }
}
