/*
 * Base class for one unit of wizard work. Execute wraps the subclass's OnExecute and moves Status
 * from Waiting to Running, then to Succeeded or Failed. Each change raises PropertyChanged, so
 * bound views track the step. Task classes call Execute once per step and read Status afterwards.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.Wizards.General.Models;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Wizards.General.Steps
{
    public abstract class ActionStep : INotifyPropertyChanged, VisuNetCC.Interfaces.IActionStep
    {
        private ActionStepStatus status;

        #region implement INotifyPropertyChanged Helper
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region implement abstract members
        public abstract string Title { get; }
        public abstract Action<string> MessageCallback { get; set; }
        
        protected abstract Task<bool> OnExecute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId);
        #endregion


        #region properties
        public ActionStepStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Status)));
            }
        }
        #endregion

        protected ActionStep()
        {
            Status = ActionStepStatus.Waiting;
        }

        /// <summary>
        /// A false result marks the step Failed without an exception. A thrown exception is logged
        /// at debug level, marks the step Failed and is rethrown, so the calling task sees both the
        /// status and the error.
        /// </summary>
        public async Task Execute(IRMShell4MaintenanceServiceClient channel, InstanceContext context, int deviceId)
        {
            Status = ActionStepStatus.Running;

            try
            {
                bool succeeded = await OnExecute(channel, context, deviceId);

                Status = succeeded ? ActionStepStatus.Succeeded : ActionStepStatus.Failed;
            }
            catch (Exception ex)
            {
                Log.Debug(this, String.Empty, ex);
                Status = ActionStepStatus.Failed;
                throw;
            }
        }
    }
}
