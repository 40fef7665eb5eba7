/*
 * Message-only base exception from which the invalid-version and null converter exceptions derive.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptConverterException: Exception
    {
        public AutoRunScriptConverterException(string message) : base(message)
        { }
    }
}
