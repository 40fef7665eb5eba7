/*
 * Missing-file error for the auto-run signature, with a message-only constructor.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class AutoRunSignatureMissingFileException: Exception
    {
        public AutoRunSignatureMissingFileException(string message) : base(message)
        {
        }
    }
}
