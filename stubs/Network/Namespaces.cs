// Stand-in for the vendor libraries: networking namespaces src/ imports without using anything in them.
// A namespace exists in a compiled library only through a type, hence the internal anchors.
namespace Pritaza.Network
{
    internal static class NamespaceAnchor { }
}

namespace Dml.Network
{
    internal static class NamespaceAnchor { }
}

namespace DmlApi
{
    internal static class NamespaceAnchor { }
}

namespace DuckLib
{
    internal static class NamespaceAnchor { }
}
