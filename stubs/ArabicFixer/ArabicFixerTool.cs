// Stand-in for the Arabic Fixer package (ArabicFixerTool): src only imports the namespace, so it holds one placeholder.
namespace ArabicFixerTool
{
    public static class __ArabicFixerToolAnchor { }
}
