/*
 * Lists authentication choices numbered 0 to 3; NoAuthentication is 3 here, not zero as in the RDP
 * enums.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.DRDC.v12.Enum
{
  [TypeConverter(typeof(DrdcAuthenticationLevelEnumConverter))]
  public enum DrdcAuthenticationLevelEnum
  {
    ConnectAndDontWarnMe = 0,
    DoNotConnect = 1,
    WarnMe = 2,
    NoAuthentication = 3,
  }
}
