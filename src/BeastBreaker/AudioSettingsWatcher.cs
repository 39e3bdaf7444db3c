/*
 * Routes the audio sliders to the sound system: while enabled, each slider's new value sets the
 * volume of its matching bus on SoundController.I. A change to the effects slider also plays
 * soundEffect, so the player hears the new level.
 */
using FMODUnity;
using UnityEngine;
using Galnefen;

namespace BeastBreaker
{
    public class AudioSettingsWatcher : MonoBehaviour
    {
        public SliderToggleButton masterSlider;
        public SliderToggleButton musicSlider;
        public SliderToggleButton sfxSlider;

        /// <summary>
        /// EventRef marks this string as an FMOD event path, which PlayOneShot receives in
        /// OnSfxUpdated.
        /// </summary>
        [EventRef]
        public string soundEffect;

        private void OnEnable()
        {
            masterSlider.onNewValue += OnMasterUpdated;
            musicSlider.onNewValue += OnMusicUpdated;
            sfxSlider.onNewValue += OnSfxUpdated;
        }

        private void OnDisable()
        {
            masterSlider.onNewValue -= OnMasterUpdated;
            musicSlider.onNewValue -= OnMusicUpdated;
            sfxSlider.onNewValue -= OnSfxUpdated;
        }

        private void OnMasterUpdated(float value)
        {
            SoundController.I.SetVolume(SoundBus.Master, value);
        }

        private void OnMusicUpdated(float value)
        {
            SoundController.I.SetVolume(SoundBus.Music, value);
        }

        private void OnSfxUpdated(float value)
        {
            SoundController.I.SetVolume(SoundBus.Sfx, value);
            SoundController.I.PlayOneShot(soundEffect);
        }
    }
}
