// Stand-in for the ArabicSupport package: src only imports the namespace, so it holds one placeholder.
namespace ArabicSupport
{
    public static class __ArabicSupportAnchor { }
}
