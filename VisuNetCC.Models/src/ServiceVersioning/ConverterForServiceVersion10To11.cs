/*
 * Moves the touch-screen choice between two forms in the device's global settings: at 1.0 it is
 * held in the SelectedTouchScreen enum, and at 1.1 in the SelectedTouchScreenView string. Upgrade
 * fills the string from the enum. Downgrade restores the enum from the string and then nulls the
 * string.
 */
using System;
using System.Linq;
using VisuNetCC.Db.Models;
using VisuNetServiceContracts;



namespace VisuNetCC.Models.ServiceVersioning
{
    /// <summary>
    /// This class converts the RM_info data from BaseConverter version 1.0
    /// to version 1.1
    /// </summary>
    public class ConverterForServiceVersion10To11 : ConverterForServiceVersionBase
    {
        public override Version ConvertsFromVersion => new Version("1.0");

        public override Version ConvertsToVersion => new Version("1.1");

        protected override void Upgrade(ref DeviceOfflineModel rmInfo)
        {
            Patch_TouchTypeEnum_to_SelectedTouchScreenView(rmInfo.OfflineData);
        }


        protected override void Downgrade(ref DeviceOfflineModel rmInfo)
        {
            // Any string other than the two known view names, including "None" and null, falls to
            // the default and becomes TouchTypeEnum.None. So ELO survives an upgrade and downgrade
            // round trip as ELO, but unknown values collapse to None.
            switch (rmInfo.OfflineData.GlobalSettings.SelectedTouchScreenView)
            {
                case "ELOTouchSettings":
                    rmInfo.OfflineData.GlobalSettings.SelectedTouchScreen = TouchTypeEnum.ELO;
                    break;
                case "TSHARCTouchSettings":
                    rmInfo.OfflineData.GlobalSettings.SelectedTouchScreen = TouchTypeEnum.TSHARC;
                    break;
                default:
                    rmInfo.OfflineData.GlobalSettings.SelectedTouchScreen = TouchTypeEnum.None;
                    break;
            }

            rmInfo.OfflineData.GlobalSettings.SelectedTouchScreenView = null;
        }



        /// <summary>
        /// Unlike Downgrade, this never leaves the string null: enum values other than ELO and
        /// TSHARC are written as "None".
        /// </summary>
        private void Patch_TouchTypeEnum_to_SelectedTouchScreenView(RMShellInformation rmInfo)
        {
            switch (rmInfo.GlobalSettings.SelectedTouchScreen)
            {
                case TouchTypeEnum.ELO:
                    rmInfo.GlobalSettings.SelectedTouchScreenView = "ELOTouchSettings";
                    break;
                case TouchTypeEnum.TSHARC:
                    rmInfo.GlobalSettings.SelectedTouchScreenView = "TSHARCTouchSettings";
                    break;
                default:
                    rmInfo.GlobalSettings.SelectedTouchScreenView = "None";
                    break;
            }
        }       
    }
}
