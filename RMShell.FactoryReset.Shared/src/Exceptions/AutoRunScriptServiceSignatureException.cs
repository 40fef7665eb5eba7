/*
 * Signature error with one message-only constructor, deriving straight from Exception.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptServiceSignatureException: Exception
    {
        public AutoRunScriptServiceSignatureException(string message) : base(message)
        {
        }
    }
}
