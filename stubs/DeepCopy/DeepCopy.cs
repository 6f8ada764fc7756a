// Stand-in for vexe's DeepCopy (vexe.DeepCopy): src only imports the namespace, so it holds one placeholder.
namespace vexe.DeepCopy
{
    public static class __VexeDeepCopyAnchor { }
}
