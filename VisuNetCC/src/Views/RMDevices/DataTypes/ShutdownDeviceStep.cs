/*
 * Maintenance step that asks the device to shut down. Completing the call counts as success.
 * Exceptions that do not wrap a FaultException end it as Failed with their message; those that
 * wrap one propagate.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class ShutdownDeviceStep : MaintenanceServiceFunctionStep
    {
        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {
                Log.Debug(this, $"Shutting down device {deviceId}");
                await channel.ShutdownDeviceAsync();
                // No reply is checked; the absence of an exception is the only success signal.
                State = FunctionStepState.Succeeded;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in ShutdownDeviceStep()", ex);
                State = FunctionStepState.Failed;
                Message = ex.Message;
            }
        }

        public override string Summary => "Shutdown Device";
    }
}
