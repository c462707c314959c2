// Stand-in for the Unity engine: the TextMeshPro package (texts) holding their state.
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_Text : MaskableGraphic
    {
        private string mText = "";
        public virtual string text { get { return mText; } set { mText = value ?? ""; } }
        public void SetText(string pText) { text = pText; }
    }
    public partial class TextMeshProUGUI : TMP_Text { }
}
