// Stand-in for the Unity engine: UnityEngine.UI.Scrollbar, a scroll position from 0 to 1.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp01(value);
        }
    }
}
