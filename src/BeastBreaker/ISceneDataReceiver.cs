/*
 * Implemented by objects that take a SceneData through OnReceivedData.
 */
namespace BeastBreaker
{
    public interface ISceneDataReceiver
    {
        void OnReceivedData(SceneData sceneData);
    }
}
