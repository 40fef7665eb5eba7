/*
 * Bundles the factory-reset input for one device: its id and serial number, the auto-run script
 * and its type, and the network share credentials, path and image path. The factory-reset models
 * build one task per wrapper.
 */
using System.Security;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;

namespace VisuNetCC.Wizards.General.Models.FactoryReset
{
    public class AutoRunScriptWrapper
    {
        public int DeviceId { get; set; }
        public string SerialNumber = string.Empty;
        public AutoRunScriptV2 AutoRunScript { get; set; }
        public AutoRunTypeV2 AutoRunType { get; set; }
        public string NetworkSharePasswordPlainText = string.Empty;
        public string NetworkShareUser = string.Empty;
        public string NetworkSharePath = string.Empty;
        public string ImagePath = string.Empty;
    }
}
