/*
 * Base types for the steps of a device function. Each step has a display Summary, a State that
 * starts at Waiting, a Message and a CanCancel flag that is false unless overridden. State and
 * Message raise property-change notifications through BindableBase so bound views update.
 * ServiceFunctionStep runs with only a device id, while MaintenanceServiceFunctionStep also
 * receives a maintenance-service channel and its InstanceContext.
 */
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetRMShell4ServiceClient.Interfaces;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public abstract class FunctionStep : BindableBase
    {
        private FunctionStepState state;
        private string message;

        public abstract string Summary
        {
            get;
        }

        protected FunctionStep()
        {
            this.state = FunctionStepState.Waiting;
        }

        public FunctionStepState State
        {
            get => this.state;
            set => SetProperty(ref state, value, nameof(State));
        }

        public virtual bool CanCancel => false;

        public virtual string Message
        {
            get => this.message;
            set => SetProperty(ref message, value, nameof(Message));
        }

        /// <summary>
        /// Looked up from the IoC container on every access, not cached.
        /// </summary>
        protected RmDeviceServiceLocator RmDeviceServiceLocator => IoC.Instance.Get<RmDeviceServiceLocator>();
    }

    public abstract class ServiceFunctionStep : FunctionStep
    {
        public abstract Task ExecuteServiceAsync(int deviceId);
    }

    public abstract class MaintenanceServiceFunctionStep : FunctionStep
    {
        public abstract Task ExecuteMaintenanceServiceAsync(IRMShell4MaintenanceServiceClient channel, System.ServiceModel.InstanceContext context, int deviceId);
    }
}
