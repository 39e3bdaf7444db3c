/*
 * Game settings state that registers a BaseAudioSettings under the "audio" category when
 * constructed.
 */
using Galnefen;

namespace BeastBreaker
{
    public class BBSettings : SettingsState
    {
        public BBSettings()
        {
            categories["audio"] = new BaseAudioSettings();
        }
    }
}
