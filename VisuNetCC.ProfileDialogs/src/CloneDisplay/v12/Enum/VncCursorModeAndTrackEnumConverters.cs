/*
 * Declares the cursor mode and cursor tracking settings as two enums, and gives each one an empty
 * EnumTypeConverter subclass, registered through the TypeConverter attribute on that enum.
 */
using System;
using System.ComponentModel;

using VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum;
using VisuNetCC.ProfileDialogs.Common;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v12.Enum
{
    #region VncCursorModeEnum

    [TypeConverter(typeof(VncCursorModeEnumConverter))]
    public enum VncCursorModeEnum
    {
        CM_TRACK_LOCALLY,
        CM_REMOTE_DEAL,
        CM_DONT_SHOW_REM
    }

    public class VncCursorModeEnumConverter : EnumTypeConverter<VncCursorModeEnum>
    {

    }

    #endregion

    #region VncCursorTrackingModeEnum

    [TypeConverter(typeof(VncCursorTrackingModeEnumConverter))]
    public enum VncCursorTrackingModeEnum
    {
        /// <summary>
        /// Values follow declaration order, 0 to 3, so inserting a member above VCT_SMALL_CURSOR
        /// changes the number of every member after it.
        /// </summary>
        VCT_NO_CURSOR,
        VCT_DOT_CURSOR,
        VCT_NORMAL_CURSOR,
        VCT_SMALL_CURSOR
    }

    public class VncCursorTrackingModeEnumConverter : EnumTypeConverter<VncCursorTrackingModeEnum>
    {

    }

    #endregion

}
