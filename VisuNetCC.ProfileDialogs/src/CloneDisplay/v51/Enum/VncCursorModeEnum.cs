using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
  /// <summary>
  /// Only these three codes are defined; 0 is the default for an uninitialised value.
  /// </summary>
  [TypeConverter(typeof(VncCursorModeEnumConverter))]
  public enum VncCursorModeEnum
  {
    CM_TRACK_LOCALLY = 0, // The remote cursor is drawn on the local cursor's position.
    CM_REMOTE_DEAL = 1,   // The local cursor moves together with the remote cursor.
    CM_DONT_SHOW_REM = 2, // The remote cursor is not shown. 
  }
}
