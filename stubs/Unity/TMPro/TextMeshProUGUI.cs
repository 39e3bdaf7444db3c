// Stand-in for TextMeshPro's text components: TextMeshProUGUI (UI) and TextMeshPro (3-D); both are TMP_Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
