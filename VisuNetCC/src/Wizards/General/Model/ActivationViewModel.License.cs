/*
 * License key error states, with NoError as the zero default.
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
