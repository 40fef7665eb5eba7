/*
 * Deserialization error that can carry a message alone or also wrap the exception that caused it.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptDeserializeException: Exception
    {
        public AutoRunScriptDeserializeException(string message) : base(message) { }

        public AutoRunScriptDeserializeException(string message, Exception exception) : base(message, exception) { }
    }
}
