/*
 * Compatibility subtype that always wraps an inner exception, since its only constructor requires
 * one.
 */
using System;

namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ImageCompatibilityServiceImageTypeCastException: ImageCompatibilityServiceException
    {
        public ImageCompatibilityServiceImageTypeCastException(string message, Exception ex) : base(message, ex)
        {
        }
    }
}
