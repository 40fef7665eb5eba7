/*
 * Null-input validation subtype; InputValidationServiceException handlers also catch it.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class InputValidationServiceNullException : InputValidationServiceException
    {
        public InputValidationServiceNullException(string message) : base(message)
        { }
    }
}
