/*
 * IP parse error for the status report client, with only a message constructor.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class StatusReportClientParseIPException: Exception
    {
        public StatusReportClientParseIPException(string message) : base(message)
        {
        }
    }
}
