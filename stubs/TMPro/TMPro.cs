// Stand-in for TextMesh Pro (TMPro; the package is not on this machine): text components that hold
// their text, font, material and layout settings; nothing is rendered.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // Resources.Load<TMP_FontAsset> gives a blank one carrying the asked name.
    public class TMP_FontAsset : Object
    {
        // TMP gives new text objects its default font asset (TMP_Settings.defaultFontAsset).
        static TMP_FontAsset defaultFont;
        internal static TMP_FontAsset Default
        {
            get { return defaultFont ?? (defaultFont = new TMP_FontAsset { name = "LiberationSans SDF" }); }
        }
    }

    public enum TextAlignmentOptions { TopLeft, Left, Center, Right }

    [System.Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4 }

    public class TMP_Text : MaskableGraphic
    {
        string _text = "";
        TMP_FontAsset _font;

        public string text { get { return _text; } set { _text = value; } }
        public TMP_FontAsset font { get { return _font ?? TMP_FontAsset.Default; } set { _font = value; } }
        public Material fontSharedMaterial { get; set; }
        public float fontSize { get; set; } = 36;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; }
        public float lineSpacing { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        string _text = "";
        TMP_FontAsset _fontAsset;

        public string text { get { return _text; } set { _text = value ?? ""; } }
        public TMP_FontAsset fontAsset { get { return _fontAsset ?? TMP_FontAsset.Default; } set { _fontAsset = value; } }
    }
}
