// Stand-in for DevExpress (WPF part), written from the program's callers: namespaces the program imports without naming a type of them.
namespace DevExpress.Data.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Utils
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Utils.CommonDialogs
{
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Editors.Flyout.Native
{
    internal static class NamespaceMarker
    {
    }
}
