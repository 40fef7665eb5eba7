/*
 * Carries the failure kind that a tunnel client reports through its OnError event.
 */
using System;

namespace VisuNetCC4.Shared.Models
{
    public class SecureTunnelEventArgs : EventArgs
    {
        public SecureTunnelEventArgs(SecureTunnelError error)
        {
            Error = error;
        }

        public SecureTunnelError Error { get; }
    }
}
