/*
 * Maintenance step that asks the device to enter maintenance mode with an access timeout taken
 * from the application settings. A successful response marks it Succeeded. A refused one marks it
 * Failed, with a localized reason chosen by the response's reason code. Exceptions that do not
 * wrap a FaultException are logged and shown; those wrapping one propagate to the caller.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Properties;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class EnterMaintenanceModeFunctionStep : MaintenanceServiceFunctionStep
    {
        /// <summary>
        /// Overrides the base default of false, so this step reports that it can be canceled.
        /// </summary>
        public override bool CanCancel => true;

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {          
            this.State = FunctionStepState.InProgress;
            try
            {
                Log.Debug(this, $"Entering Maintenance Mode on {deviceId}");
                // The setting is multiplied by 1000, so a setting of 30 passes 30000.
                var accessTimeout = 1000 * VisuNetCCSettingsService.Instance.MaintenanceAccessTimeout;
                var response = await channel.EnterMaintenanceModeAsync(accessTimeout, false);
                if (response.WasSuccessful)
                {
                    State = FunctionStepState.Succeeded;
                    return;
                }
                State = FunctionStepState.Failed;
                // The message comes from a string resource keyed by the reason code, for example
                // reason code 2 reads EnterMaintenanceModeFailedReasonCode_2.
                Message = Strings.ResourceManager.GetString("EnterMaintenanceModeFailedReasonCode_" + response.ReasonCode);
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in EnterMaintenanceModeFunctionStep()", ex);
                this.State = FunctionStepState.Failed;
                this.Message = ex.Message;
            }
        }

        public override string Summary => "Enter Maintenance Mode";
    }
}
