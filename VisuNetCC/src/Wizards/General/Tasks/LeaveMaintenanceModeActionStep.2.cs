/*
 * Asks the device over the maintenance channel to leave maintenance mode. Success sends no
 * message; an exception is logged, reported through MessageCallback and yields false.
 */
namespace VisuNetCC.Wizards.General.Tasks
{
    using System;
    using System.Threading.Tasks;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Wizards.General.Steps;

    public class LeaveMaintenanceModeActionStep : ActionStep
    {
        public override string Title => "Exit Maintenance Mode";

        protected async override Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, System.ServiceModel.InstanceContext context, int deviceId)
        {
            try
            {
                await channel.LeaveMaintenanceModeAsync();

                return true;
            }
            catch (Exception exception)
            {
                Log.Error(this, "Could not the Maintenance Mode.");
                this.MessageCallback.Invoke("Could not the Maintenance Mode. Exception: " + exception.Message);
                return false;
            }
        }

        public override Action<string> MessageCallback { get; set; }
    }
}
