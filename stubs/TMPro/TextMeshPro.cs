// Stand-in for TextMeshPro's TextMeshPro, the text in the world.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
