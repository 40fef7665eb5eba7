/*
 * Holds the shared state and helpers for the wizard's action tasks: the bindable properties the UI
 * shows (progress, status, current step, message, device host name and name), the steps list that
 * callers fill before Execute, and the methods that end a task as failed or succeeded. The
 * constructor resolves services through IoC and reads the device once from the database.
 * Subclasses implement Execute and route each step's messages through MessageCallback.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.General.Tasks
{
    public abstract class ActionTaskBase : BindableBase, IActionTask
    {
        protected readonly int DeviceId;
        /// <summary>
        /// Per-device service instance from the locator; subclasses start and stop its polling
        /// around their step loop.
        /// </summary>
        protected readonly RmDeviceService rmService;
        protected ActionTaskStatus actionTaskStatus;
        private double progress;
        private IActionStep currentStep;
        private DateTime startTime;
        private string actionType;
        private string message;
        private string hostName;
        private string name;

        public DateTime StartTime {
            get { return startTime; }
            protected set { SetProperty(ref startTime, value, () => StartTime); }
        }

        public string ActionType
        {
            get { return actionType; }
            set { SetProperty(ref actionType, value, () => ActionType); }
        }

        public string HostName
        {
            get { return hostName; }
            protected set { SetProperty(ref hostName, value, () => HostName); }
        }

        public string Name
        {
            get { return name; }
            protected set { SetProperty(ref name, value, () => Name); }
        }

        public double Progress
        {
            get { return progress; }
            protected set { SetProperty(ref progress, value, () => Progress); }
        }

        public string Message
        {
            get { return message; }
            protected set { SetProperty(ref message, value, () => Message); }
        }

        public IActionStep CurrentStep
        {
            get { return currentStep; }
            protected set { SetProperty(ref currentStep, value, () => CurrentStep); }
        }

        public ActionTaskStatus ActionTaskStatus
        {
            get { return actionTaskStatus; }
            protected set { SetProperty(ref actionTaskStatus, value, () => ActionTaskStatus); }
        }

        public ObservableCollection<IActionStep> Steps { get; set; }

        protected IMessenger Messenger { get; set; }

        /// <summary>
        /// First throws if no device with this id exists, so the task cannot be built for an
        /// unknown device. The database context is disposed right after the read; only HostName and
        /// Name are kept.
        /// </summary>
        protected ActionTaskBase(int deviceId)
        {
            this.DeviceId = deviceId;
            var dbProvider = IoC.Instance.Get<IDbProvider>();
            rmService = IoC.Instance.Get<RmDeviceServiceLocator>().GetInstance(deviceId);
            Messenger = IoC.Instance.Get<IMessenger>();

            this.Steps = new ObservableCollection<IActionStep>();

            // load HostName and Name
            Db.Models.DeviceModel workingCopyDevice;
            using (var db = dbProvider.GetDb())
            {
                workingCopyDevice = db.Devices.First(x => x.Id == deviceId);
            }

            this.HostName = workingCopyDevice.HostName;
            this.Name = workingCopyDevice.Name;
        }

        #region abstract members
        public abstract Task Execute(CancellationToken cancelToken);

        #endregion

        /// <summary>
        /// Assigned to each step's MessageCallback, so the latest text a step reports becomes
        /// Message and is later quoted by SetActionTaskFailed.
        /// </summary>
        public void MessageCallback(string message)
        {
            this.Message = message;
        }

        /// <summary>
        /// Builds the text from the current Message, so the last step message is kept in the
        /// failure. For example, step title "Shut Down" with Message "Shutdown Device" gives: Shut
        /// Down failed: "Shutdown Device". Progress is forced to 100, so the bar shows completion
        /// in both outcomes.
        /// </summary>
        protected void SetActionTaskFailed(string failedStep, Exception ex = null)
        {
            if (ex == null)
            {
                Log.Error(this, $"{failedStep} failed: \"{Message}\"", null);
            }
            else
            {
                Log.Error(this, $"{failedStep} failed: \"{Message}\"", ex);
            }

            Message = $"{failedStep} failed: \"{Message}\"";
            ActionTaskStatus = ActionTaskStatus.Failed;
            Progress = 100;
        }

        protected void SetActionTaskSucceeded()
        {
            Message = "Action executed successfully.";
            ActionTaskStatus = ActionTaskStatus.Succeeded;
            Progress = 100;
        }
    }
}
