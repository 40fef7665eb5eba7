/*
 * Base for factory-reset wizard steps that keeps a step's status and raises PropertyChanged on
 * each change. Execute sets Running, hands the work to the subclass's OnExecute, then maps its
 * boolean result to Success or Failed; an exception also sets Failed, is logged and rethrown.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps.FactoryReset
{
    internal abstract class FactoryResetActionStep : IActionStep
    {
        private ActionStepStatus status;

        protected FactoryResetActionStep()
        {
            // Subscribers cannot attach before construction finishes, so this first notification
            // reaches no handler.
            Status = ActionStepStatus.Waiting;
        }

        public abstract string Title { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract Action<string> MessageCallback { get; set; }

        public ActionStepStatus Status
        {
            get => status;
            set
            {
                status = value;
                // Raised on every assignment, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        public async Task Execute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId, AutoRunScriptWrapper autoRunScriptWrapper)
        {
            Status = ActionStepStatus.Running;
            try
            {
                var result = await OnExecute(channel, context, deviceId, autoRunScriptWrapper);
                Status = result ? ActionStepStatus.Success : ActionStepStatus.Failed;
            }
            catch (Exception exception)
            {
                Log.Debug(this, string.Empty, exception);
                Status = ActionStepStatus.Failed;
                // Status is already Failed here; the rethrow keeps the original stack trace for
                // the caller.
                throw;
            }
        }

        /// <summary>
        /// Return false for an ordinary failure; throw only when the caller must see the error.
        /// </summary>
        protected abstract Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId, AutoRunScriptWrapper autoRunScriptWrapper);
    }
}
