/*
 * Shows the audio levels as three sliders until the close button is confirmed. Resolve seeds the
 * sliders from the audio category, then subscribes so each slider change writes into that same
 * settings object and rebroadcasts it. After closing it unsubscribes, saves to disk and closes the
 * view.
 */
using System.Threading.Tasks;

namespace Galnefen
{
    public class SettingsMenu : OpenCloseView
    {
        public SettingsController settingsController;
        public string audioCategoryKey = "audio";
        public SliderToggleButton masterSlider;
        public SliderToggleButton musicSlider;
        public SliderToggleButton sfxSlider;
        public ToggleButton closeButton;

        private BaseAudioSettings audioSettings;

        public async Task Resolve()
        {
            // This throws if the category is missing or holds another type.
            audioSettings = settingsController.state.GetObject<BaseAudioSettings>(audioCategoryKey);
            // The sliders are set before subscribing because the setter raises onNewValue, which
            // would otherwise write each level back and rebroadcast during setup.
            masterSlider.value = audioSettings.masterLevel;
            musicSlider.value = audioSettings.musicLevel;
            sfxSlider.value = audioSettings.sfxLevel;

            masterSlider.onNewValue += OnMasterUpdated;
            musicSlider.onNewValue += OnMusicUpdated;
            sfxSlider.onNewValue += OnSfxUpdated;

            await Open();
            await GalnefenInput.I.WaitForConfirm(closeButton);

            masterSlider.onNewValue -= OnMasterUpdated;
            musicSlider.onNewValue -= OnMusicUpdated;
            sfxSlider.onNewValue -= OnSfxUpdated;

            settingsController.Save();
            await Close();
        }

        private void OnMasterUpdated(float value)
        {
            audioSettings.masterLevel = value;
            settingsController.ApplyChanges();
        }

        private void OnMusicUpdated(float value)
        {
            audioSettings.musicLevel = value;
            settingsController.ApplyChanges();
        }

        private void OnSfxUpdated(float value)
        {
            audioSettings.sfxLevel = value;
            settingsController.ApplyChanges();
        }
    }
}
