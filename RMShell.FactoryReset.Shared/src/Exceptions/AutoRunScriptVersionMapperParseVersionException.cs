/*
 * Thrown by AutoRunScriptVersionMapper when Version.TryParse rejects the given version string.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptVersionMapperParseVersionException : AutoRunScriptVersionMapperException
    {
        public AutoRunScriptVersionMapperParseVersionException(string message) : base(message)
        { }
    }
}
