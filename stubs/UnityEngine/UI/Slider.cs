// Stand-in for the Unity engine: UnityEngine.UI.Slider, a value between minValue and its maximum.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        // Not left for the scene to fill: unset, it is a blank "Fill" child made on first use.
        private RectTransform fill;

        public RectTransform fillRect
        {
            get
            {
                if (fill == null)
                {
                    var go = new GameObject("Fill", true);
                    go.transform.SetParent(transform, false);
                    fill = (RectTransform)go.transform;
                }
                return fill;
            }
            set => fill = value;
        }

        public float minValue
        {
            get => m_MinValue;
            set { m_MinValue = value; m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue); }
        }

        public virtual float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }
    }
}
