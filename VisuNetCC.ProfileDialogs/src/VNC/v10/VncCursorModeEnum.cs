using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
  [TypeConverter(typeof(VncCursorModeEnumConverter))]
  public enum VncCursorModeEnum
  {
    /// <summary>
    /// A value outside 0 to 2 can still be cast into this type, but it matches no member.
    /// </summary>
    CM_TRACK_LOCALLY = 0, // The remote cursor is drawn on the local cursor's position.
    CM_REMOTE_DEAL = 1,   // The local cursor moves together with the remote cursor.
    CM_DONT_SHOW_REM = 2, // The remote cursor is not shown. 
  }
}
