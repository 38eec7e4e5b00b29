// Stand-in for Unity's Sprite: a blank sprite.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
