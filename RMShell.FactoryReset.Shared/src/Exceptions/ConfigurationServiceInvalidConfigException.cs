/*
 * Configuration subtype, caught by any handler for ConfigurationServiceException as well.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ConfigurationServiceInvalidConfigException: ConfigurationServiceException
    {
        public ConfigurationServiceInvalidConfigException(string message) : base(message)
        { }
    }
}
