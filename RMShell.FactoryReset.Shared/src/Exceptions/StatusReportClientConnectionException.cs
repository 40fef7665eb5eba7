/*
 * Connection error for the status report client that always wraps the causing exception.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class StatusReportClientConnectionException: Exception
    {
        public StatusReportClientConnectionException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
