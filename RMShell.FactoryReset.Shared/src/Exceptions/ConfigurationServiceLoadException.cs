/*
 * Load-case configuration subtype; ConfigurationServiceException handlers also catch it.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ConfigurationServiceLoadException: ConfigurationServiceException
    {
        public ConfigurationServiceLoadException(string message) : base(message)
        { }
    }
}
