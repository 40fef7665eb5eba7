using Microsoft.EntityFrameworkCore;
using RMShell.FactoryReset.Shared.Converter.AutoRunScript;
using RMShell.FactoryReset.Shared.DataContracts;
using RMShell.FactoryReset.Shared.Helper;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Models.AutoRunScript;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Converter;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.Wizards.General.Steps.FactoryReset
{
    /// <summary>
    /// Checks the device data, fills the script wrapper and sends it. Shell 6.0.0 and later use the
    /// V2 contract; older shells get the legacy script converted to their script version.
    /// </summary>
    internal class StartAutoRunScriptStep : FactoryResetActionStep
    {
        #region Properties

        public override string Title => "Start Auto Run Script";

        public override Action<string> MessageCallback { get; set; }

        #endregion

        #region Methods

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId, AutoRunScriptWrapper autoRunScriptWrapper)
        {
            // MessageCallback is invoked directly, so it must be assigned before the step runs, or
            // this line throws.
            this.MessageCallback("Start Auto Run Script");

            // The services are resolved before the wrapper null check, so a missing registration
            // fails even when the wrapper is null.
            IDownloadService downloadService = IoC.Instance.Get<IDownloadService>();
            IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();
            NetworkAdapterConverter networkAdapterConverter = IoC.Instance.Get<NetworkAdapterConverter>();

            if (autoRunScriptWrapper == null)
            {
                this.MessageCallback("Some data are missing. Please restart the Wizard.");
                Log.Error(this, "AutoRunScript is null, but it should be filled.");
                return false;
            }

            DeviceModel deviceFromDb;
            // OnlineData is loaded eagerly because its shell version is read after the context is
            // disposed.
            using (Db.Db db = dbProvider.GetDb())
            {
                // First throws if no device has this id, so the device must exist in the database.
                deviceFromDb= db.Devices.Include(x => x.OnlineData).Include(x => x.OfflineData).First(x => x.Id == deviceId);
            }

            DeviceOfflineModel deviceOfflineModel = null;
            try
            {
                // Offline data is fetched fresh. A null result and an exception both abort with
                // the same message.
                deviceOfflineModel = await downloadService.DownloadOfflineDataAsync(deviceId);

                if (deviceOfflineModel == null)
                {
                    this.MessageCallback("Could not download the current offline data of the device.");
                    return false;
                }
            }
            catch (Exception e)
            {
                this.MessageCallback("Could not download the current offline data of the device.");
                Log.Error(this, "Could not download the current offline data of the device.", e);
                return false;
            }

            // IsFactoryReset600 opens its own database context and reloads the device,
            // independently of deviceFromDb.
            if (this.IsFactoryReset600(deviceId))
            {
                if(deviceOfflineModel?.OfflineData?.NetworkAdapterInfo != null)
                {
                    // One adapter with Dhcp false is enough to reject. For example, a DHCP adapter
                    // plus a static one gives true. The loop does not stop early, but the outcome
                    // is the same.
                    bool isNonDhcpInterface = false;
                    foreach(NetworkAdapterInformation networkAdapterInformation in deviceOfflineModel?.OfflineData?.NetworkAdapterInfo)
                    {
                        if(!networkAdapterInformation.Dhcp)
                        {
                            isNonDhcpInterface = true;
                        }
                    }
                    if (isNonDhcpInterface)
                    {
                        this.MessageCallback("Factory Reset 6.0.0.218 is not compatible with static IP addresses. Please update the Factory Reset.");
                        return false;
                    }
                }
                else
                {
                    // Missing adapter info is fatal only in this version range. Other versions
                    // continue and send an empty interface list.
                    this.MessageCallback("Could not read Network information.");
                    return false;
                }

            }
            
            

            // The shell version from online data wins. The offline value is used only when the
            // online one is null.
            string shellVersion = deviceFromDb.OnlineData?.OnlineData?.ShellVersion  ?? deviceOfflineModel?.OfflineData?.ShellVersion;
            // These writes happen before the shell version is validated, so the wrapper keeps them
            // even when the method later returns false.
            autoRunScriptWrapper.AutoRunScript.ShellVersion = shellVersion;
            autoRunScriptWrapper.AutoRunScript.AutoRunType = autoRunScriptWrapper.AutoRunType;
            autoRunScriptWrapper.AutoRunScript.ImageFilePath = autoRunScriptWrapper.ImagePath;

            // Every adapter is converted, DHCP or not. The monitor step later connects to their IP
            // addresses.
            List<NetworkInterfaceDataV2> networkInterfaceDatas = new List<NetworkInterfaceDataV2>();
            if(deviceOfflineModel?.OfflineData?.NetworkAdapterInfo != null)
            {
                foreach(NetworkAdapterInformation networkAdapterInformation in deviceOfflineModel.OfflineData.NetworkAdapterInfo)
                {
                    networkInterfaceDatas.Add(networkAdapterConverter.ConvertRMShellToFactoryResetNetworkData(networkAdapterInformation));
                }
            }
            // When no adapter info exists, this is an empty array, not null.
            autoRunScriptWrapper.AutoRunScript.NetworkInterfaceDatas = networkInterfaceDatas.ToArray();
            
            // The plain-text password is also passed as a separate argument to both execute calls
            // below.
            autoRunScriptWrapper.AutoRunScript.NetworkShareParameters = new NetworkShareParametersV2() 
            {
                Username = autoRunScriptWrapper.NetworkShareUser,
                Password = autoRunScriptWrapper.NetworkSharePasswordPlainText,
                Path = autoRunScriptWrapper.NetworkSharePath
            };



            //Start Factory Reset
            if (string.IsNullOrEmpty(shellVersion))
            {
                // The version comes from online data, or from offline data when the online value
                // is null. It is empty here only when both are missing or empty.
                Log.Error(this, "Could not find Shell Version.");
                this.MessageCallback("Could not find Shell Version.");
                return false;
            }

            // Version.TryParse needs two to four numeric parts. For example, "6.1" parses and "6"
            // fails.
            if (!Version.TryParse(shellVersion, out Version currentShellVersion))
            {
                Log.Error(this, "Could parse Shell Version.");
                this.MessageCallback("Could parse Shell Version.");
                return false;
            }

            bool result = false;
            if (currentShellVersion >=new Version(6,0,0))
            {
                // The conversion sits outside the try, so an exception it throws leaves OnExecute
                // instead of being reported through MessageCallback.
                AutoRunScriptDataContract autoRunScriptDataContract = AutoRunScriptV2.ConvertAutoRunScriptV2ToAutoRunScriptDataContract(autoRunScriptWrapper.AutoRunScript);
                try
                {

                    // A false answer from the device is returned without any message.
                    result = await channel.ExecuteFactoryResetAutoRunScriptV2Async(autoRunScriptDataContract, autoRunScriptWrapper.NetworkSharePasswordPlainText);
                }
                catch (Exception e)
                {
                    Log.Error(this, "Could not Start AutoRunScript.", e);
                    this.MessageCallback($"Could not Start AutoRunScript. Exception {e}");
                    return false;
                }
            }
            else
            {
                //Legacy Interface for Factory Reset Version 5.5.2 and lower
                
                AutoRunScript autoRunScript = AutoRunScriptV2.ConvertAutoRunScriptV2ToAutoRunScript(autoRunScriptWrapper.AutoRunScript);
                autoRunScript.Version = "1.1.0";//V1.2.0 is not compatible with fist version of SetAttribution Instruction.
                // The default Version 0.0 is always replaced, either by the mapped value or by
                // 1.0.0 in the catch.
                Version autoRunScriptVersion = new Version();
                try
                {
                    // If mapping fails, the legacy path still sends, using script version 1.0.0.
                    autoRunScriptVersion = AutoRunScriptVersionMapper.FromShellVersionToAutoRunScriptVersion(shellVersion);
                }
                catch(Exception e)
                {
                    Log.Error(this, "Could not find compatible AutoRunScriptVersion", e);
                    this.MessageCallback("Could not find compatible AutoRunScriptVersion");
                    autoRunScriptVersion = new Version(1, 0, 0);
                }
                try
                {
                    // Conversion and sending share one try, so a failure in either ends the step
                    // with false.
                    AutoRunScriptConverter converter = new AutoRunScriptConverter();
                    // ToString(3) gives three parts, for example "1.0.0".
                    AutoRunScript convertedAutoRunScript = converter.ConvertToVersion(autoRunScriptVersion.ToString(3), autoRunScript);
                    result = await channel.ExecuteFactoryResetAutoRunScriptAsync(convertedAutoRunScript, autoRunScriptWrapper.NetworkSharePasswordPlainText);
                }
                catch (Exception e)
                {
                    Log.Error(this, "Could not Start AutoRunScript.", e);
                    this.MessageCallback($"Could not Start AutoRunScript. Exception {e}");
                    return false;
                }
            }

            // True only when the V2 or legacy execute call returned true.
            return result;
        }

        private bool IsFactoryReset600(int deviceId)
        {
            DeviceModel device;
            using (Db.Db db = IoC.Instance.Get<IDbProvider>().GetDb())
            {
                // Only OnlineData is included, since only FactoryResetVersion is read from it.
                device = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId);
            }

            // A missing version returns false, which skips the static-address check in OnExecute.
            if (device == null || device.OnlineData?.OnlineData?.FactoryResetVersion == null)
            {
                Log.Debug(this, $"Could not get the online data of device {device.Name}");
                return false;
            }

            if (!Version.TryParse(device?.OnlineData?.OnlineData?.FactoryResetVersion, out Version deviceFactoryResetVersion))
            {
                Log.Debug(this, $"Could not parse the Factory Reset Version of device {device.Name}");
                return false;
            }

            if (deviceFactoryResetVersion == null)
            {
                Log.Debug(this, $"Could not parse the Factory Reset Version of device {device.Name}");
                return false;
            }

            if (deviceFactoryResetVersion >= new Version(6, 0, 0, 0)
                && deviceFactoryResetVersion <= new Version(6, 0, 0, 218))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
