// Stand-in for the ActiveX VNC viewer interop, written from the program's callers: the viewer's type library names.
namespace ViewerX
{
    public enum ScreenStretchMode
    {
        ssmNone,
        ssmScaled
    }
}

namespace AxViewerXAPILib
{
    // The program imports this namespace without naming a type of it.
    internal static class NamespaceMarker
    {
    }
}
