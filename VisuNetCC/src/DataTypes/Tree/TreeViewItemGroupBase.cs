using DevExpress.Mvvm;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// Tree view item group base class.
    /// </summary>
    public abstract class TreeViewItemGroupBase : TreeViewDevicesBase
    {
        #region Fields

        /// <summary>
        /// Edit mode exists only on groups; TreeViewRMItem derives from TreeViewDevicesBase and has
        /// no such flag.
        /// </summary>
        private bool isInEditMode;

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in edit mode.
        /// </summary>
        /// <value><c>true</c> if this instance is in edit mode; otherwise, <c>false</c>.</value>
        public bool IsInEditMode
        {
            get => this.isInEditMode;
            set
            {
                if (value != this.isInEditMode)
                {
                    // PropertyChanged is raised only when the value actually changes.
                    this.SetProperty(ref this.isInEditMode, value, nameof(this.IsInEditMode));
                }
            }
        }

        #endregion
    }
}
