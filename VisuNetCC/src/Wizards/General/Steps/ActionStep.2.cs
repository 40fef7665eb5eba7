/*
 * Runs one wizard step against a maintenance service channel and shows its progress as a bindable
 * status. Execute sets Status to Running, then to Success or Failed from the subclass's OnExecute
 * result; an exception is logged, marks Failed and is rethrown.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps
{
    public abstract class ActionStep : INotifyPropertyChanged, IActionStep
    {
        private ActionStepStatus status;

        protected ActionStep()
        {
            Status = ActionStepStatus.Waiting;
        }

        public abstract string Title { get; }
        public abstract Action<string> MessageCallback { get; set; }

        /// <summary>
        /// Return false for a handled failure; throwing also ends in Failed but reaches the caller.
        /// </summary>
        protected abstract Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId);

        public async Task Execute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            Status = ActionStepStatus.Running;

            try
            {
                var isSuccessful = await OnExecute(channel, context, deviceId);
                Status = isSuccessful ? ActionStepStatus.Success : ActionStepStatus.Failed;
            }
            catch (Exception ex)
            {
                Log.Debug(this, string.Empty, ex);
                Status = ActionStepStatus.Failed;

                // Status is already Failed when the caller sees the rethrown exception.
                throw;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ActionStepStatus Status
        {
            get => status;
            set
            {
                // Assigning an unchanged value still raises PropertyChanged.
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }
    }
}
