/*
 * Path error for the auto-run script, built from a message alone or with a wrapped inner
 * exception.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptPathException: Exception
    {
        public AutoRunScriptPathException(string message) : base(message)
        {
        }

        public AutoRunScriptPathException(string message, Exception exception) : base(message, exception)
        {
        }
    }
}
