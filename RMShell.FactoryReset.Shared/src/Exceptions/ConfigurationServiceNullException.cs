/*
 * Null-case configuration subtype; ConfigurationServiceException handlers also catch it.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ConfigurationServiceNullException: ConfigurationServiceException
    {
        public ConfigurationServiceNullException(string message) : base(message)
        { }
    }
}
