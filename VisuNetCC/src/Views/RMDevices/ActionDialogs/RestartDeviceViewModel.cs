/*
 * Sets up a maintenance dialog that restarts the device. It queues two steps in order: enter
 * maintenance mode, then restart with the given write-filter option. The base class runs them, so
 * the restart only happens after maintenance mode has been entered.
 */
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    public class RestartDeviceViewModel : MaintenanceDialogViewModelBase
    {
        public static RestartDeviceViewModel Create(int deviceId, bool? enableWriteFilter)
        {
            return ViewModelSource.Create(() => new RestartDeviceViewModel(deviceId, enableWriteFilter));
        }

        /// <summary>
        /// The order of steps matters. The base starts device polling after the enter step
        /// succeeds, and a failed enter step stops the sequence before the restart runs.
        /// </summary>
        protected RestartDeviceViewModel(int deviceId, bool? enableWriteFilter) : base(deviceId)
        {
            new MaintenanceServiceFunctionStep[]
            {
                new EnterMaintenanceModeFunctionStep(),
                new RestartDeviceStep(enableWriteFilter)
            }.ForEach((MaintenanceServiceFunctionStep step) =>
            {
                MaintenanceServiceSteps.Add(step);
            });
        }
    }
}
