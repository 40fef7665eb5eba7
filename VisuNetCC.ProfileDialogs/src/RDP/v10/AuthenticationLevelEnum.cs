/*
 * Lists server authentication choices numbered 0 to 2, with NoAuthentication as the zero default
 * value.
 */
using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.RDP.v10
{
  [TypeConverter(typeof(AuthenticationLevelEnumConverter))]
  public enum AuthenticationLevelEnum
  {
    NoAuthentication = 0,
    ServerAuthenticationRequired = 1,
    ServerAuthenticationAttempted = 2,
  }
}
