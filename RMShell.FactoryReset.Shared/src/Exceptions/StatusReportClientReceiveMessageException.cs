/*
 * Receive error for the status report client; its only constructor requires the inner exception.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class StatusReportClientReceiveMessageException: Exception
    {
        public StatusReportClientReceiveMessageException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
