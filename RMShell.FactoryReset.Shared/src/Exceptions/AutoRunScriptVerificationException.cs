/*
 * Verification error with a single message-only constructor, deriving straight from Exception.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunScriptVerificationException: Exception
    {
        public AutoRunScriptVerificationException(string message) : base(message)
        {
        }
    }
}
