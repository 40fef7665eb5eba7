using VisuNetCC.DataTypes.Tree;
using DevExpress.Mvvm;
using VisuNetCC.Db.Models;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// TreeViewRMItem class.
    /// </summary>
    public class TreeViewRMItem : TreeViewDevicesBase
    {
        #region Fields

        /// <summary>
        /// The name from the Tree.
        /// </summary>
        private string treeName;

        /// <summary>
        /// Indicating whether a communication is being processed.
        /// </summary>
        private bool refreshInProgress;

        /// <summary>
        /// Indicating the current connection status.
        /// </summary>
        private ConnectionStatus status;

        /// <summary>
        /// Like the other flags, this is only stored and raised here; nothing in this class sets
        /// it.
        /// </summary>
        private bool isDirty;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewRMItem"/> class.
        /// </summary>
        public TreeViewRMItem(int deviceId, string treeName)
        {
            // The device id is fixed at construction because the setter is private.
            this.DeviceId = deviceId;
            // The field is assigned directly, so, unlike the group types, no TreeName notification
            // is raised during construction.
            this.treeName = treeName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the DeviceId.
        /// </summary>
        public int DeviceId { get; private set; }

        /// <summary>
        /// Gets or sets the name from the Tree.
        /// </summary>
        public override string TreeName
        {
            get => this.treeName;
            set => SetProperty(ref this.treeName, value, nameof(this.TreeName));
        }

        /// <summary>
        /// Gets or sets a value indicating whether a communication is being processed.
        /// </summary>
        public bool RefreshInProgress
        {
            get => this.refreshInProgress;
            // Bindable so a view can show that communication is running; this class never sets it.
            set => SetProperty(ref this.refreshInProgress, value, nameof(this.RefreshInProgress));
        }

        /// <summary>
        /// Gets or sets the current connection status.
        /// </summary>
        public ConnectionStatus Status
        {
            get => this.status;
            // Raises Status only when the value changes; this class does not change it on its own.
            set => SetProperty(ref this.status, value, nameof(this.Status));
        }

        public bool IsDirty
        {
            get => this.isDirty;
            // Raised only on a real change, so clearing the flag twice notifies once.
            set => SetProperty(ref this.isDirty, value, nameof(this.IsDirty));
        }

        #endregion

        /// <inheritdoc />
        protected override void DisposeManagedResources()
        {
        }
    }
}
