// Stand-in for Unity's RectTransform: the rectangle values are kept as plain values (no layout pass). anchoredPosition is
// the local position's x and y (anchors meeting at the parent's pivot).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_SizeDelta = new Vector2(100, 100), m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Set(ref m_SizeDelta, value); }
        /// <summary>
        /// Anchors are only stored here and never change the local position, while in Unity the
        /// same anchoredPosition places the rectangle differently once the anchors move within the
        /// parent.
        /// </summary>
        public Vector2 anchorMin { get => m_AnchorMin; set => Set(ref m_AnchorMin, value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Set(ref m_AnchorMax, value); }
        public Vector2 pivot { get => m_Pivot; set => Set(ref m_Pivot, value); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - new Vector2(m_SizeDelta.x * m_Pivot.x, m_SizeDelta.y * m_Pivot.y);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += new Vector2(d.x * (1 - m_Pivot.x), d.y * (1 - m_Pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + new Vector2(m_SizeDelta.x * (1 - m_Pivot.x), m_SizeDelta.y * (1 - m_Pivot.y));
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += new Vector2(d.x * m_Pivot.x, d.y * m_Pivot.y);
            }
        }

        internal void CopyRect(RectTransform s) => (m_SizeDelta, m_AnchorMin, m_AnchorMax, m_Pivot) = (s.m_SizeDelta, s.m_AnchorMin, s.m_AnchorMax, s.m_Pivot);
    }
}
