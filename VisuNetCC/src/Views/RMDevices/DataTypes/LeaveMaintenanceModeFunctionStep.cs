/*
 * Maintenance step that tells the device to leave maintenance mode. No reply is checked, so a call
 * that completes counts as success. Exceptions that do not wrap a FaultException are logged and
 * end the step as Failed with their message; those that wrap one propagate.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class LeaveMaintenanceModeFunctionStep : MaintenanceServiceFunctionStep
    {
        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {
                Log.Debug(this, $"Leaving Maintenance Mode on {deviceId}");
                await channel.LeaveMaintenanceModeAsync();
                // The call returns nothing to inspect, so completing without an exception means
                // success.
                State = FunctionStepState.Succeeded;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in LeaveMaintenanceModeFunctionStep()", ex);
                State = FunctionStepState.Failed;
                Message = ex.Message;
            }
        }

        public override string Summary => "Leave Maintenance Mode";
    }
}
