/*
 * Base of the version mapper errors; AutoRunScriptVersionMapper throws it directly when no version
 * range matches.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptVersionMapperException: Exception
    {
        public AutoRunScriptVersionMapperException(string message) : base(message)
        { }
    }
}
