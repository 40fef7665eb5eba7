using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    public abstract class ServiceDialogViewModelBase : DialogViewModelBase
    {
        protected ServiceDialogViewModelBase(int deviceId) : base(deviceId)
        {
        }

        protected ServiceDialogViewModelBase()
        {
        }

        protected override int NumberOfSteps => ServiceSteps.Count;

        protected ObservableCollection<ServiceFunctionStep> ServiceSteps { set; get; }

        /// <summary>
        /// Steps run in order. The first step left Failed throws ExecuteServiceException with its
        /// message and skips the rest, so progress counts only completed steps. ServiceSteps must
        /// be set before execution.
        /// </summary>
        protected override async Task OnPerformExecuteAsync()
        {
            foreach (ServiceFunctionStep step in ServiceSteps)
            {
                await step.ExecuteServiceAsync(DeviceId);
                if (step.State == FunctionStepState.Failed)
                {
                    throw new ExecuteServiceException(step.Message);
                }
                IncreaseProgress();
            }
        }
    }
}
