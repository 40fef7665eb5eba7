/*
 * Compatibility subtype with only a message constructor, so it never carries an inner exception.
 */
namespace RMShell.FactoryReset.Shared.Exceptions
{
    public class ImageCompatibilityServiceMissingSerialNumberException: ImageCompatibilityServiceException
    {
        public ImageCompatibilityServiceMissingSerialNumberException(string message) : base(message)
        {
        }
    }
}
