// Stand-in for UnityEngine.RectOffset: left/right/top/bottom insets (used by layout group padding).
namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}
