/*
 * Asks the device to leave maintenance mode. Success means only that the call returned without an
 * exception. Failures are logged without the exception object and reported through
 * MessageCallback.
 */
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class LeaveMaintenanceModeActionStep : ActionStep
    {
        public override string Title => "Exit Maintenance Mode";

        public override Action<string> MessageCallback { get; set; }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            try
            {
                await channel.LeaveMaintenanceModeAsync();
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not the Maintenance Mode.");
                this.MessageCallback.Invoke("Could not the Maintenance Mode. Exception: " + ex.Message);
                return false;
            }
        }
    }

}
