// Stand-in for Unity's UI GraphicRaycaster: only enabled.
namespace UnityEngine.UI
{
    public class GraphicRaycaster : Behaviour
    {
    }
}
