// Stand-in for Unity's UnityEngine.Resolution: screen size and refresh rate.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;

        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }
}
