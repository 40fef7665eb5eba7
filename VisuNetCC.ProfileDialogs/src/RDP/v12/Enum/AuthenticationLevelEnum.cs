/*
 * Three authentication levels for the connection, valued 0 to 2 in declaration order.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.ProfileDialogs.RDP.v12.Enum
{
    public enum AuthenticationLevelEnum
    {
        NoAuthenticationRequired,
        RequireAuthentication,
        IfAuthenticationFailsDoNotConnect
    }
}
