/*
 * Holds a license record with its key, type, shell version and assigned device, and gives
 * LicenseType a converter whose base class receives the Enums resource manager.
 */
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.Db.Models
{
    public class LicenseModel
    {
        public int          Id                  { get; set; }
        public string       Key                 { get; set; }
        public LicenseType  Type                { get; set; }
        public string       RMShellVersion      { get; set; }
        public DeviceModel  AssignedDevice      { get; set; }
    }

    internal class LicenseTypeConverter : EnumLocalizerTypeConverterBase<LicenseType>
    {
        protected override System.Resources.ResourceManager ResourceManager =>
            Properties.Enums.ResourceManager;
    }
}
