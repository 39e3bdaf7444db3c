/*
 * Applies saved audio levels: whenever the settings controller reports a changed state, the object
 * stored under categoryKey is read as BaseAudioSettings, and its master, music and effects levels
 * are pushed to the matching SoundController buses. Updates are only received while this component
 * is enabled.
 */
using BeastBreaker;
using UnityEngine;
using Galnefen.Attributes;

namespace Galnefen
{
    public class AudioSettingsController : MonoBehaviour
    {
        [Cached()]
        public SettingsController settingsController;

        public string categoryKey = "audio";

        private void OnEnable()
        {
            settingsController.onChangedState += OnSettingsUpdated;
        }

        private void OnDisable()
        {
            settingsController.onChangedState -= OnSettingsUpdated;
        }

        private void OnSettingsUpdated(SettingsState settings)
        {
            BaseAudioSettings audioSettings = settings.GetObject<BaseAudioSettings>(categoryKey);

            SoundController.I.SetVolume(SoundBus.Master, audioSettings.masterLevel);
            SoundController.I.SetVolume(SoundBus.Music, audioSettings.musicLevel);
            SoundController.I.SetVolume(SoundBus.Sfx, audioSettings.sfxLevel);
        }
    }
}
