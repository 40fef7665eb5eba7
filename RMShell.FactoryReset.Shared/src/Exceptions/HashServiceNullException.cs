/*
 * Derives from NullReferenceException, so handlers catching that also catch this.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class HashServiceNullException: NullReferenceException
    {
        public HashServiceNullException(string message) : base(message)
        { }
    }
}
