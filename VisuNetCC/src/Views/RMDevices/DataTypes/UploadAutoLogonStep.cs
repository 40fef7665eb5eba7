/*
 * One step of a maintenance function, pushing auto logon settings to a device over the RMShell4
 * maintenance service channel. It either enables auto logon with the item's user, domain and
 * password, or disables it. The outcome goes into State and Message instead of being thrown.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts.FaultContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class UploadAutoLogonStep : MaintenanceServiceFunctionStep
    {
        private readonly AutoLogonItem autoLogonItem;

        public UploadAutoLogonStep(AutoLogonItem autoLogonItem)
        {
            this.autoLogonItem = autoLogonItem;
        }

        #region Overrides of FunctionStepBase

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;

            // A missing item fails the step before any service call is made.
            if (this.autoLogonItem == null)
            {
                Log.Error(this, "No valid AutoLogonItem found.");
                this.State = FunctionStepState.Failed;
                this.Message = "No valid Auto Logon Settings.";
                return;
            }

            try
            {
                if (autoLogonItem.EnableAutoLogon)
                {
                    await channel.EnableAutoLogon(this.autoLogonItem.UserName, this.autoLogonItem.Domain, this.autoLogonItem.Password);
                }
                else
                {
                    await channel.DisableAutoLogon();
                }
            }
            catch (FaultException<InvalidCredentialsFault> ice)
            {
                // Credential faults are caught ahead of the general handler so that their error
                // code can select a localized reason; e.g. code 3 looks up the resource key
                // InvalidCredentialsFaultReturnCode_3.
                this.State = FunctionStepState.Failed;
                var reason = "Invalid Credentials.";
                try
                {
                    // ResourceManager.GetString returns null for a missing key, which leaves only
                    // the first line of the message; an exception during the lookup keeps the
                    // default reason.
                    reason = VisuNetCC.Properties.Enums.ResourceManager.GetString($"InvalidCredentialsFaultReturnCode_{ice.Detail.ErrorCode}");
                }
                catch (Exception exception)
                {
                    Log.Error(this, "Could not get enum localization of InvalidCredentialsFaultReturnCode.", exception);
                }

                this.Message = "Could not set the Auto Logon. \n" + reason;

                Log.Error(this, "Could not upload the autologon settings. Invalid Credentials. " + this.Message, ice);
                return;
            }
            catch (Exception exception)
            {
                // Any other exception becomes a failed step with a fixed message, so the step
                // itself does not throw.
                Log.Error(this, "Could not upload the autologon settings.", exception);
                this.State = FunctionStepState.Failed;
                this.Message = "Upload of the Auto Logon Settings failed.";
                return;
            }

            this.State = FunctionStepState.Succeeded;
            this.Message = "Upload of the Auto Logon Settings successful.";
        }

        public override string Summary => "Upload Auto Logon Settings";

        #endregion
    }



}
