// Stand-in for TextMeshPro's TextMeshProUGUI, the UI text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
