// Stand-in for Unity's Renderer: its own material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material instance;

        public Material material
        {
            get { return instance ?? (instance = new Material(name)); }
            set { instance = value; }
        }
    }
}
