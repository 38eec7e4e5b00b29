// Stand-in for Unity's CanvasGroup: keeps its alpha.
namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }
}
