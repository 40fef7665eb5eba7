/*
 * Message-only base for the element, too-long, too-short and parse converter exceptions.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class StatusReportConverterException : Exception
    {
        public StatusReportConverterException(string message) : base(message)
        {
        }
    }
}
