/*
 * Max-length validation subtype, caught by any InputValidationServiceException handler.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class InputValidationServiceMaxLengthException : InputValidationServiceException
    {
        public InputValidationServiceMaxLengthException(string message) : base(message)
        { }
    }
}
