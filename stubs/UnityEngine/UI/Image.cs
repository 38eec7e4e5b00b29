// Stand-in for Unity's UI Image: keeps its sprite and colour.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
