/*
 * Maintenance step that imports a certificate file into a named store and store location on the
 * device, passing the given password. The dialog's view model is read once, when the step is
 * built. When the step runs, the file's bytes are sent over the maintenance channel, and the
 * boolean reply decides between Succeeded and Failed. Exceptions that do not wrap a FaultException
 * are logged as warnings and their message shown; those wrapping one propagate.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Views.RMDevices.ActionDialogs;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class ImportSslCertificateStep : MaintenanceServiceFunctionStep
    {
        private readonly IFileInfo _file;
        private readonly string _storeName;
        private readonly string _password;
        /// <summary>
        /// The X509 store location, such as CurrentUser or LocalMachine, is passed through
        /// unchanged.
        /// </summary>
        private readonly StoreLocation _storeLocation;

        /// <summary>
        /// File, store, location and password are captured when the step is built; later edits in the dialog
        /// do not change this step.
        /// </summary>
        public ImportSslCertificateStep(ImportSslCertificateViewModel importSslCertificateViewModel)
        {
            this._file = importSslCertificateViewModel.CertificateFile;
            this._storeName = importSslCertificateViewModel.CertificateStore;
            this._password = importSslCertificateViewModel.CertificatePassword;
            this._storeLocation = importSslCertificateViewModel.StoreLocation;
        }

        public override async Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            this.State = FunctionStepState.InProgress;
            try
            {

                Log.Debug(this, $"Importing SSL certificate on {deviceId}");
                // The file is read whole at execution time; a missing or unreadable file throws
                // and ends the step as Failed.
                var success = await channel.ImportCertificateAsync(File.ReadAllBytes(this._file.GetFullName()), this._storeName,
                    this._password, this._storeLocation);
                // A false reply without an exception also ends the step as Failed, with a fixed
                // message.
                if (!success)
                {
                    this.State = FunctionStepState.Failed;
                    this.Message = "Could not import SSL certificate";
                    return;
                }
                State = FunctionStepState.Succeeded;
            }
            catch (Exception ex) when (!(ex.InnerException is FaultException))
            {
                Log.Warn(this, "Exception in ImportSslCertificate()", ex);
                this.State = FunctionStepState.Failed;
                this.Message = ex.Message;
            }
        }

        public override string Summary => "Import SSL Certificate";
    }
}
