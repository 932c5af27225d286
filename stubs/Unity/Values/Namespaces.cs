// Stand-in for the Unity engine: namespaces src/ imports without using anything in them, and UnityEngine.Device.Application.
// A namespace exists in a compiled library only through a type, hence the internal anchors.
namespace UnityEngine.Assertions
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.Rendering
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.Advertisements
{
    internal static class NamespaceAnchor { }
}

namespace UnityEngine.Device
{
    public static class Application { }
}
