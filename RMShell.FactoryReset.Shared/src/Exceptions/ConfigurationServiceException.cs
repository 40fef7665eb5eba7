/*
 * Message-only base for the invalid-config, load and null configuration exceptions.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ConfigurationServiceException: Exception
    {
        public ConfigurationServiceException(string message) : base(message)
        { }
    }
}
