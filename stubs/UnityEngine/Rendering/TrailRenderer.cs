// Stand-in for the Unity engine: TrailRenderer, a trail behind a moving object (nothing is drawn).
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public void Clear()
        {
        }
    }
}
