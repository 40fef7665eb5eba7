using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
  [TypeConverter(typeof(VncCursorModeEnumConverter))]
  public enum VncCursorModeEnum
  {
    /// <summary>
    /// The codes match v10 and v12 one for one.
    /// </summary>
    CM_TRACK_LOCALLY = 0, // The remote cursor is drawn on the local cursor's position.
    CM_REMOTE_DEAL = 1,   // The local cursor moves together with the remote cursor.
    CM_DONT_SHOW_REM = 2, // The remote cursor is not shown. 
  }
}
