/*
 * Runs the firmware-update stage of a device wizard. It fetches the FirmwareUpdateService from the
 * IoC container and passes it the channel, context, device id, the chosen file and a status
 * handler, then turns the outcome into true or false. A run can fail in two ways: an exception
 * from the update call, or an error status event. UpdateStatusChanged handles those events by
 * setting a flag, and OnExecute reads the flag after the await. Exceptions whose inner exception
 * is a FaultException are rethrown instead of reported.
 */
using System;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetRMShell4ServiceClient.Interfaces;
using VisuNetServiceContracts;
using AxViewerXAPILib;
using System.Windows.Forms;
using System.ServiceModel;
using VisuNetServiceContracts.FaultContracts;
using VisuNetCC.Wizards.CustomControls;
using UpdateStatusChangedEventArgs = VisuNetServiceContracts.UpdateStatusChangedEventArgs;
using VisuNetCC.Properties;

namespace VisuNetCC.Wizards.General.Steps.FirmwareUpdate
{
    public class PerformUpdateActionStep : ActionStep
    {
        public override string Title => "Start Update";

        public override Action<string> MessageCallback { get; set; }

        private readonly DevExpress.Mvvm.IFileInfo fileInfo;

	    /// <summary>
	    /// Set by UpdateStatusChanged when an error status arrives. Reset at the start of every
	    /// OnExecute so that an error from an earlier run does not fail a later one.
	    /// </summary>
	    private bool errorInExecution;

        public PerformUpdateActionStep(DevExpress.Mvvm.IFileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        protected override async Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.errorInExecution = false;

            try
            {
                this.MessageCallback("Start Update");
                var firmwareUpdateService = IoC.Instance.Get<FirmwareUpdateService>();
                await firmwareUpdateService.PerformUpdateAsync(channel, context, deviceId, this.UpdateStatusChanged, this.fileInfo);
            }
            catch (FaultException<UpdateFault> faultEx)
            {
                // Display exceptions sent by device.
                Log.Warn(this, "Exception in PerformFirmwareUpdate()", faultEx);
                // Shows the error code and message from the UpdateFault detail sent by the device,
                // rather than the generic exception text.
                this.MessageCallback(string.Format("Update failed. Message from device: {0} - {1}", faultEx.Detail.ErrorCode, faultEx.Detail.ErrorMessage));

                return false;
            }
            catch (Exception ex)
            {
                // An exception wrapping a FaultException is passed up to the caller; `throw;`
                // keeps the original stack trace.
                if (ex.InnerException is FaultException)
                {
                    throw;
                }

                // Display exceptions occurred in service client.
                Log.Warn(this, "Exception in PerformFirmwareUpdate()", ex);
                this.MessageCallback("Update failed. Exception in performing update. Exception Details: " + ex.Message);
                return false;
            }

	        // Reached only when the update call finished without an exception. An error status
	        // reported during that call still makes the step fail.
	        if (this.errorInExecution)
	        {
	            return false;
	        }

	        return true;
        }

        private void UpdateStatusChanged(object sender, UpdateStatusChangedEventArgs args)
        {
            // Status events that are not errors are ignored here. An error event is shown and
            // remembered for OnExecute.
            if (args.IsError)
            {
                this.MessageCallback(args.Message);
                this.errorInExecution = true;
            }
        }
    }
}
