#region

using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using VisuNetRMShell4ServiceClient.Interfaces;

#endregion

namespace VisuNetCC.Wizards.General.Steps.FactoryReset
{
    /// <summary>
    ///     Base class for an action step, that should be shown at the page showing the running workflow.
    /// </summary>
    internal abstract class FactoryResetActionStep : IActionStep
    {
        /// <inheritdoc />
        public abstract string Title { get; }

        public abstract Action<string> MessageCallback { get; set; }

        private ActionStepStatus status;

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The status is set through the property, so the Waiting state raises PropertyChanged just
        /// like later changes do.
        /// </summary>
        protected FactoryResetActionStep()
        {
            Status = ActionStepStatus.Waiting;
        }

        /// <inheritdoc />
        public ActionStepStatus Status
        {
            get => status;
            // The event is raised on every assignment, even when the value does not change.
            set
            {
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        /// <inheritdoc />
        public async Task Execute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId,
            AutoRunScriptWrapper autoRunScriptWrapper)
        {
            // Running is shown before the work starts. The step then ends as Succeeded or Failed
            // depending on the result from OnExecute.
            Status = ActionStepStatus.Running;

            try
            {
                var result = await OnExecute(channel, context, deviceId, autoRunScriptWrapper);
                Status = result ? ActionStepStatus.Succeeded : ActionStepStatus.Failed;
            }
            catch (Exception exception)
            {
                Infrastructure.Log.Debug(this, string.Empty, exception);
                Status = ActionStepStatus.Failed;
                throw;
            }
        }

        /// <summary>
        ///     What to do, while the workflow step is executed.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception">Each exception in this method must be handled.</exception>
        protected abstract Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context,
            int deviceId, AutoRunScriptWrapper autoRunScriptWrapper);
    }
}
