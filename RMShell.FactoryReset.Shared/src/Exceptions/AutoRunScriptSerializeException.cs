/*
 * Serialization error whose only constructor needs both a message and the causing inner exception.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptSerializeException: Exception
    {
        public AutoRunScriptSerializeException(string message, Exception exception) : base(message, exception) { }
    }
}
