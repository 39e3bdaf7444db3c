// Stand-in for Unity's UnityEngine.RectTransform: stored pivot and size; the anchored position is the local position (centred anchors); rect and corners computed from them.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        /// <summary>
        /// Corners are rect offsets added to position, ignoring localScale and rotation, whereas
        /// Unity maps them through the full world transform.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            var p = position;
            fourCornersArray[0] = p + new Vector3(r.x, r.y, 0);
            fourCornersArray[1] = p + new Vector3(r.x, r.y + r.height, 0);
            fourCornersArray[2] = p + new Vector3(r.x + r.width, r.y + r.height, 0);
            fourCornersArray[3] = p + new Vector3(r.x + r.width, r.y, 0);
        }
    }
}
