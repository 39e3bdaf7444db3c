// Stand-in for Unity's UnityEngine.Sprite: a blank image asset.
namespace UnityEngine
{
    public sealed class Sprite : Object { }
}
