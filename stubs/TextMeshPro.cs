// Stand-in for TextMeshPro: a text component that only holds its string.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour { public string text; }
}
