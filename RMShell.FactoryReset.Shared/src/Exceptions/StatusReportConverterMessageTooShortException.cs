/*
 * Too-short subtype of StatusReportConverterException; a handler for the base type also catches
 * it.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class StatusReportConverterMessageTooShortException : StatusReportConverterException
    {
        public StatusReportConverterMessageTooShortException(string message)
            : base(message)
        {
        }
    }
}
