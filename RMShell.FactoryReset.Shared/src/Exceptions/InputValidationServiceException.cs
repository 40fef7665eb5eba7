/*
 * Message-only base for the command-char, max-length, null and XML validation exceptions.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class InputValidationServiceException : Exception
    {
        public InputValidationServiceException(string message) : base(message)
        { }
    }
}
