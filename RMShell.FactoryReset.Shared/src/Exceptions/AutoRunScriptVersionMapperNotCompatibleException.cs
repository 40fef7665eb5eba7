/*
 * Thrown by AutoRunScriptVersionMapper when a version lies below the oldest supported threshold.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptVersionMapperNotCompatibleException: AutoRunScriptVersionMapperException
    {
        public AutoRunScriptVersionMapperNotCompatibleException(string message) : base(message)
        { }
    }
}
