// Stand-in for RTLTMPro's RTLTextMeshPro (the package is not on this machine): a TextMeshProUGUI
// that keeps its text as given, in logical order; no right-to-left shaping is done.
using TMPro;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI { }
}
