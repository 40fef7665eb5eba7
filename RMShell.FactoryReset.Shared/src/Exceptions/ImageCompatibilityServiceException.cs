/*
 * Base image compatibility error with message-only and message-plus-inner constructors; the
 * type-cast and missing-serial-number exceptions derive from it.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ImageCompatibilityServiceException: Exception
    {
        public ImageCompatibilityServiceException(string message) : base(message)
        {
        }

        public ImageCompatibilityServiceException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
