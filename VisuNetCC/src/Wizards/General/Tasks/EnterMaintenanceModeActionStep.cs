/*
 * Puts the device into maintenance mode over the maintenance channel and returns the service's
 * WasSuccessful flag. Exceptions are logged, reported and turned into false.
 */
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Infrastructure;
using VisuNetRMShell4ServiceClient.Interfaces;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetCC.Wizards.General.Tasks
{
    public class EnterMaintenanceModeActionStep : ActionStep
    {
        /// <summary>
        /// Passed straight through as the second argument of EnterMaintenanceModeAsync, and fixed
        /// for the lifetime of this step.
        /// </summary>
        private readonly bool forceMaintenanceMode;

        public override string Title => "Enter Maintenance Mode";

        public override Action<string> MessageCallback { get; set; }

        public EnterMaintenanceModeActionStep(bool forceMaintenanceMode)
        {
            this.forceMaintenanceMode = forceMaintenanceMode;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            bool wasSuccessful = false;
            try
            {
                this.MessageCallback.Invoke("Enter Maintenance Mode");
                // 30 * 1000 gives 30000 as the first argument. A false WasSuccessful is returned
                // as it is, without a message.
                wasSuccessful = (await channel.EnterMaintenanceModeAsync(30 * 1000, this.forceMaintenanceMode)).WasSuccessful;
            }
            catch (Exception ex)
            {
                Log.Error(this, "Error during entering Maintenance Mode.", ex);
                this.MessageCallback.Invoke("Error during entering Maintenance Mode: " + ex.Message);
                wasSuccessful = false;
            }
            return wasSuccessful;
        }
    }
}
