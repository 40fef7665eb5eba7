/*
 * Names the issue, if any, found with a license manager item.
 */
namespace VisuNetCC.DataTypes.LicenseItems
{
    public enum LicenseManagerItemIssueType
    {
        None,
        DemoLicense,
        DuplicatedLicense,
        InvalidLicense,
    }
}
