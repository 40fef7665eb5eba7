/*
 * Asks the device over the maintenance channel to enter maintenance mode, forwarding the force
 * flag given at construction. The step's result is the response's WasSuccessful flag, and any
 * exception is logged, reported and turned into false.
 */
namespace VisuNetCC.Wizards.General.Tasks
{
    using System;
    using System.Threading.Tasks;
    using VisuNetCC.Db;
    using VisuNetCC.Db.Models;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Wizards.General.Steps;

    public class EnterMaintenanceModeActionStep : ActionStep
    {
        private readonly bool forceMaintenanceMode;

        public override string Title => "Enter Maintenance Mode";

        public override Action<string> MessageCallback { get; set; }

        public EnterMaintenanceModeActionStep(bool forceMaintenanceMode)
        {
            this.forceMaintenanceMode = forceMaintenanceMode;
        }

        protected async override Task<bool> OnExecute(VisuNetRMShell4ServiceClient.Interfaces.IRMShell4MaintenanceServiceClient channel, System.ServiceModel.InstanceContext context, int deviceId)
        {
            bool isSuccessful = false;
            try
            {
                this.MessageCallback.Invoke("Enter Maintenance Mode");
                // The first argument is 30 * 1000 = 30000.
                var response = await channel.EnterMaintenanceModeAsync(30 * 1000, this.forceMaintenanceMode);
                // A response with WasSuccessful false fails the step without any message; only the
                // exception path reports text.
                isSuccessful = response.WasSuccessful;
            }
            catch (Exception exception)
            {
                Log.Error(this, "Error during entering Maintenance Mode.", exception);
                this.MessageCallback.Invoke("Error during entering Maintenance Mode: " + exception.Message);
                isSuccessful = false;
            }

            return isSuccessful;
        }
    }
}
