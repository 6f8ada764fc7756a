// Stand-in for Doozy UI (Doozy.Engine): src only imports the namespace, so it holds one placeholder.
namespace Doozy.Engine
{
    public static class __DoozyEngineAnchor { }
}
