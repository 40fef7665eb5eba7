/*
 * Null-case converter subtype; a catch for AutoRunScriptConverterException also catches it.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptConverterNullException: AutoRunScriptConverterException
    {
        public AutoRunScriptConverterNullException(string message) : base(message)
        {
        }
    }
}
