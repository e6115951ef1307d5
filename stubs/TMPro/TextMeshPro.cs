// Stand-in for TextMesh Pro (TMPro): text holders with no layout, so no link is ever under the pointer.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        public string GetLinkID()
        {
            return "";
        }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public static class TMP_TextUtilities
    {
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return -1;
        }
    }
}
