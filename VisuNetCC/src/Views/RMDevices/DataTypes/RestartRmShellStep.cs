/*
 * Maintenance step that asks the device to restart its RM Shell. A false reply marks it Failed
 * with a fixed message, and true marks it Succeeded. Exceptions that do not wrap a FaultException
 * are logged and end the step as Failed with their message; those that wrap one propagate.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class RestartRmShellStep : MaintenanceServiceFunctionStep
    {
        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {
                Log.Debug(this, $"Restarting RM Shell on {deviceId}");
                // The service's boolean reply, not just completion of the call, decides the
                // outcome.
                if (!await channel.RestartRMShellAsync())
                {
                    State = FunctionStepState.Failed;
                    Message = "Error restarting RM Shell";
                    return;
                }
                State = FunctionStepState.Succeeded;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in RestartRMShellStep()", ex);
                State = FunctionStepState.Failed;
                Message = ex.Message;
            }
        }

        public override string Summary => "Restart RM Shell";
    }
}
