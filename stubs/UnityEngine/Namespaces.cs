// Stand-ins that make the namespaces src imports exist (the engine is not on this machine); they hold nothing src calls.
namespace UnityEngine.U2D
{
    internal sealed class U2DNamespace { }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; private set; }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal sealed class ImplNamespace { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal sealed class GameCenterNamespace { }
}
