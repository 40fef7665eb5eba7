/*
 * Thrown by DriveInfoHelper when reading a drive's readiness, type or label fails, wrapping that
 * error.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class DriveInfoHelperNotFoundException: Exception
    {
        public DriveInfoHelperNotFoundException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
