// Stand-in for the Unity engine: RectTransform, the rectangle layout (anchors, pivot, size) of a UI object.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 ownAnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 ownAnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 ownPivot = new Vector2(0.5f, 0.5f);
        Vector2 ownSizeDelta = new Vector2(100f, 100f);

        // The parent's rectangle, in the parent's local space; a root rectangle fills the screen.
        Rect ParentRect
        {
            get
            {
                var p = parentTransform as RectTransform;
                if (!ReferenceEquals(p, null)) return p.rect;
                return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
            }
        }

        // Where anchoredPosition (0,0) puts the pivot, in the parent's local space.
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(
                    pr.x + pr.width * (ownAnchorMin.x + (ownAnchorMax.x - ownAnchorMin.x) * ownPivot.x),
                    pr.y + pr.height * (ownAnchorMin.y + (ownAnchorMax.y - ownAnchorMin.y) * ownPivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(value.x + r.x, value.y + r.y, value.z);
            }
        }

        // Changing anchors or pivot keeps anchoredPosition, as the engine does.
        void KeepAnchored(System.Action change)
        {
            Vector3 a = anchoredPosition3D;
            change();
            anchoredPosition3D = a;
        }

        public Vector2 anchorMin
        {
            get { return ownAnchorMin; }
            set { KeepAnchored(() => ownAnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return ownAnchorMax; }
            set { KeepAnchored(() => ownAnchorMax = value); }
        }

        public Vector2 pivot
        {
            get { return ownPivot; }
            set { KeepAnchored(() => ownPivot = value); }
        }

        public Vector2 sizeDelta
        {
            get { return ownSizeDelta; }
            set { ownSizeDelta = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(ownSizeDelta, ownPivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                ownSizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - ownPivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(ownSizeDelta, Vector2.one - ownPivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                ownSizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, ownPivot);
            }
        }

        internal void CopyLayout(RectTransform other)
        {
            ownAnchorMin = other.ownAnchorMin;
            ownAnchorMax = other.ownAnchorMax;
            ownPivot = other.ownPivot;
            ownSizeDelta = other.ownSizeDelta;
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (ownAnchorMax.x - ownAnchorMin.x) + ownSizeDelta.x;
                float h = pr.height * (ownAnchorMax.y - ownAnchorMin.y) + ownSizeDelta.y;
                return new Rect(-ownPivot.x * w, -ownPivot.y * h, w, h);
            }
        }
    }
}
