/*
 * Maintenance step that asks the device's maintenance service to change a Windows account
 * password, using the user name, old password and new password from the item it was built with. It
 * moves the step State from InProgress to Succeeded or Failed and sets Message for display. An
 * invalid-credentials fault gets a localized reason looked up by its error code; any other
 * exception gets a generic text.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using VisuNetServiceContracts.FaultContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class ChangeWindowsPasswordStep : MaintenanceServiceFunctionStep
    {
        private readonly ChangeWindowsPasswordItem changeWindowsPasswordItem;

        public ChangeWindowsPasswordStep(ChangeWindowsPasswordItem changeWindowsPasswordItem)
        {
            this.changeWindowsPasswordItem = changeWindowsPasswordItem;
        }

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            // A null item ends the step as Failed before any service call is made.
            if (this.changeWindowsPasswordItem == null)
            {
                Log.Error(this, "No valid changeWindowsPasswordItem found.");
                this.State = FunctionStepState.Failed;
                this.Message = "No valid Windows Password Settings.";
                return;
            }
            try
            {
                // The credentials-fault handler sits before the general one, as C# requires the
                // more derived exception type to be caught first.
                await channel.ChangePasswordAsync(changeWindowsPasswordItem.UserName, changeWindowsPasswordItem.OldPassword, changeWindowsPasswordItem.NewPassword);
            }
            catch (FaultException<InvalidCredentialsFault> ex)
            {
                this.State = FunctionStepState.Failed;
                string errorMessage = "Invalid Credentials.";
                try
                {
                    // The resource key is built from the fault's error code, for example code 3
                    // gives InvalidCredentialsFaultReturnCode_3; if the lookup throws, the default
                    // "Invalid Credentials." text is kept.
                    errorMessage = Properties.Enums.ResourceManager.GetString($"InvalidCredentialsFaultReturnCode_{ex.Detail.ErrorCode}");
                }
                catch (System.Exception exc)
                {
                    Log.Error(this, "Could not get enum localization of InvalidCredentialsFaultReturnCode.", exc);
                }
                this.Message = "Could not change the password. \n" + errorMessage;
                Log.Error(this, "Could not change the password. Invalid Credentials. " + this.Message, ex);
                return;
            }
            catch (System.Exception ex)
            {
                Log.Error(this, "Could not change the password. Exception", ex);
                this.State = FunctionStepState.Failed;
                this.Message = "Could not change the password. An error occurred";
                return;
            }
            // Reached only when the password call completes without an exception.
            this.State = FunctionStepState.Succeeded;
            this.Message = "Changing the password was successful.";
        }

        public override string Summary => "Change Windows Password";
    }
}
