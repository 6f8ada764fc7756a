// Stand-in for UPersian (the package is not on this machine). Texts here stay in logical order,
// so RtlFix, which reshapes Persian for left-to-right UI.Text, returns its input unchanged.
namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        public static string RtlFix(this string str) { return str; }
    }
}

namespace UPersian.Components
{
    // src imports this namespace but uses none of its types.
    public static class __UPersianComponentsAnchor { }
}
