// Stand-in for the vendor and third-party libraries that src/ imports without using anything in them (plus the two alias targets it names).
// A namespace exists in a compiled library only through a type, hence the internal anchors.
// Dml.Network, Pritaza.Network, DmlApi and DuckLib are in stubs/Network/Namespaces.cs.

namespace Dml.ThaiFontAdjuster
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.Tween
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.Serialization
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.ImageUtility
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.ImageUtility.Runtime
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.App.Advertisement
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.Universal.Story
{
    internal static class VendorNamespaceAnchor { }
}

namespace Dml.Event
{
    internal static class VendorNamespaceAnchor { }
}

namespace DML.Gameindy.Scripts
{
    internal static class VendorNamespaceAnchor { }
}

namespace DML.Gameindy.Scripts.Ads
{
    internal static class VendorNamespaceAnchor { }
}

namespace dml.Utils
{
    internal static class VendorNamespaceAnchor { }
}

namespace gameindy
{
    internal static class VendorNamespaceAnchor { }
}

namespace GameindySdk
{
    internal static class VendorNamespaceAnchor { }
}

namespace Wizard
{
    internal static class VendorNamespaceAnchor { }
}

namespace DG.Tweening
{
    internal static class VendorNamespaceAnchor { }
}

namespace Cysharp.Threading.Tasks
{
    internal static class VendorNamespaceAnchor { }
}

namespace Coffee.Transition.EffectViews
{
    internal static class VendorNamespaceAnchor { }
}

// Alias target of src/UICategoryParent.cs (`using Debug = Dml.Helper.Debug;`); nothing of it is called.
namespace Dml.Helper
{
    public static class Debug { }
}

// Alias target of src/DailyLogin.cs; the alias is never used.
namespace Dml.Universal.DailyLogin
{
    public class Slot { }
}
