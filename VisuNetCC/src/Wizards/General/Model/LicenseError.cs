/*
 * Result of checking a license key: no error, an invalid key, or a duplicate key.
 */
namespace VisuNetCC.Wizards.General.Model
{
    public enum LicenseError
    {
        NoError,
        InvalidKey,
        DuplicatedKey
    }
}
