/*
 * View model for a firmware update dialog on one device. The constructor fills
 * MaintenanceServiceSteps with five steps in a fixed order: enter maintenance mode, remove old
 * firmware files, transfer the file, perform the update, and leave maintenance mode. The same file
 * is given to both the transfer step and the update step.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    public class FirmwareUpdateViewModel : MaintenanceDialogViewModelBase
    {
        private IFileInfo firmwareUpdateFile;

        public static FirmwareUpdateViewModel Create(int deviceId, IFileInfo file)
        {
            return ViewModelSource<FirmwareUpdateViewModel>.Create(deviceId, file);
        }

        public FirmwareUpdateViewModel(int deviceId, IFileInfo file) : base(deviceId)
        {
            // The steps are added in array order, so maintenance mode is entered first and left
            // last.
            new MaintenanceServiceFunctionStep[]
                {
                    new EnterMaintenanceModeFunctionStep(),
                    new RemoveOldFirmwareFilesStep(),
                    new TransferFirmwareFileStep(file),
                    new PerformUpdateStep(file),
                    new LeaveMaintenanceModeFunctionStep()
                }   
                .ForEach(step =>
                {
                    this.MaintenanceServiceSteps.Add(step);
                });

        }

        public IFileInfo FirmwareUpdateFile
        {
            get => firmwareUpdateFile; set
            {
                // SetProperty raises the change notification that lets bindings pick up a newly
                // chosen file.
                SetProperty(ref firmwareUpdateFile, value, () => FirmwareUpdateFile);
            }
        }
    }
}
