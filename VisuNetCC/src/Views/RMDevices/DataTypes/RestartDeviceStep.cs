/*
 * Maintenance step that restarts the device, choosing the service call by the device's service
 * version, which is read from the database. When the major version is 2 or later and a
 * write-filter value was given, it sets the write filter and restarts in one call. Otherwise it
 * does a plain restart and the value is not used.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class RestartDeviceStep : MaintenanceServiceFunctionStep
    {
        /// <summary>
        /// When null, the plain restart is used whatever the service version.
        /// </summary>
        private bool? enableWriteFilter;

        public RestartDeviceStep(bool? enableWriteFilter)
        {
            this.enableWriteFilter = enableWriteFilter;
        }

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            var dbProvider = VisuNetCC.Infrastructure.IoC.Instance.Get<Db.Interfaces.IDbProvider>();
            try
            {
                Log.Debug(this, $"Restart device {deviceId}");
                var serviceVersion = string.Empty;
                using (var db = dbProvider.GetDb())
                {
                    // First throws if no device has this id. A missing OnlineData, or a version
                    // string that cannot be parsed, makes this line or the parse below throw. Each
                    // of these ends the step as Failed in the handler.
                    serviceVersion = db.Devices.Include(x => x.OnlineData).First(x => x.Id == deviceId).OnlineData.CurrentServiceVersion;
                }

                // Example: version "2.1.0" has major 2 and uses the write-filter call when a value
                // is set; "1.9" always takes the plain restart.
                if(Version.Parse(serviceVersion).Major >= 2 && this.enableWriteFilter.HasValue)
                {
                    await channel.SetWriteFilterAndRestartDeviceAsync(this.enableWriteFilter.Value);
                }
                else
                {
                    await channel.RestartDeviceAsync();
                }

                State = FunctionStepState.Succeeded;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in RestartDeviceStep()", ex);
                State = FunctionStepState.Failed;
                Message = ex.Message;
            }
        }

        public override string Summary => "Restart Device";
    }
}
