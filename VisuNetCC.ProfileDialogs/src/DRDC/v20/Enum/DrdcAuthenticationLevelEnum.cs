/*
 * Lists authentication choices numbered 0 to 3; NoAuthentication is 3 here, so zero means
 * ConnectAndDontWarnMe.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.DRDC.v20.Enum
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
