/*
 * Settings for a load: a save to load or a new game, a New Game+ flag, and two scene targets that
 * both default to None.
 */
using BeastBreaker.Save;

namespace BeastBreaker.Data
{
    public class LoadOptions
    {
        public BBSave saveToLoad;
        public bool startNewGame;
        public bool isNewGamePlus;
        public SceneID originalEditorScene = SceneID.None;
        public SceneID sceneToTransitionTo = SceneID.None;
    }
}
