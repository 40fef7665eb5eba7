using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.DataTypes.Tree
{
    /// <summary>
    /// TreeViewItemBase class.
    /// </summary>
    public abstract class TreeViewItemBase : BindableBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// The parent.
        /// </summary>
        protected TreeViewItemBase? parent;

        /// <summary>
        /// The disposed.
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// The is selected.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// The is expanded.
        /// </summary>
        private bool isExpanded;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name from the Tree.
        /// </summary>
        public abstract string TreeName { get; set; }

        /// <summary>
        /// Dispose managed resources.
        /// </summary>
        protected abstract void DisposeManagedResources();

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        protected ObservableCollection<TreeViewItemBase> items = new ObservableCollection<TreeViewItemBase>();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItemBase"/> class.
        /// </summary>
        public TreeViewItemBase()
        {
            // Items is a read-only wrapper over the same list. Code outside the hierarchy sees
            // every change, but it can only add or remove children through Parent.
            this.Items = new ReadOnlyObservableCollection<TreeViewItemBase>(this.items);
            // A second view over the same list; subclasses configure its sorting, while Items
            // keeps insertion order.
            this.ItemsView = new ListCollectionView(this.items);
        }

        #endregion

        #region Interface

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get => this.isSelected;
            set
            {
                if (value != this.isSelected)
                {
                    this.SetProperty(ref this.isSelected, value, () => this.IsSelected);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value><c>true</c> if this instance is expanded; otherwise, <c>false</c>.</value>
        public bool IsExpanded
        {
            get => this.isExpanded;
            set
            {
                if (value != this.isExpanded)
                {
                    this.SetProperty(ref this.isExpanded, value, () => this.IsExpanded);
                }
            }
        }

        /// <summary>
        /// Gets the list of items.
        /// </summary>
        /// <value>The items.</value>
        public ReadOnlyObservableCollection<TreeViewItemBase> Items { get; private set; }

        /// <summary>
        /// Gets the list of items but sorted.
        /// </summary>
        /// <value>The items.</value>
        public ListCollectionView ItemsView { get; private set; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public TreeViewItemBase? Parent
        {
            get => this.parent;
            set
            {
                // Detach from the old parent first, so an item is never in two parents' child
                // lists.
                if (this.parent != null)
                {
                    this.parent.items.Remove(this);
                }

                if (value != null)
                {
                    // Setting the same parent again removes and re-adds the item, which moves it
                    // to the end of that parent's Items.
                    value.items.Add(this);
                }

                // The child lists change before Parent is raised, so Items observers see the move
                // before the Parent notification. Assigning null only detaches.
                this.SetProperty(ref this.parent, value, () => this.Parent);
            }
        }

        /// <summary>
        /// Removes this instance.
        /// </summary>
        public void Remove()
        {
            // Must only be called on an item that has a parent. Disposing afterwards also tears
            // down the whole subtree.
            this.parent.items.Remove(this);
            this.Dispose();
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>The view model.</value>
        public ViewModelBase? ViewModel { get; set; }

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        /// <value>The view.</value>
        public string? View { get; set; }

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // A second call returns at once because of the disposed flag.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing).
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // Once disposal has completed, repeated calls do nothing.
            if (this.disposed)
            {
                return;
            }

            try
            {
                // The children are copied first. Disposing a child sets its Parent to null, which
                // removes it from this list, so enumerating the live collection would fail.
                var children = this.items.ToList();

                if (disposing)
                {
                    foreach (var child in children)
                    {
                        child.Dispose();
                    }

                    // By now each child has already removed itself; Clear only catches anything
                    // left over.
                    this.items?.Clear();
                    // Goes through the Parent setter, so this item is also removed from its own
                    // parent's list.
                    this.Parent = null;
                    this.ViewModel = null;
                    // Subclass cleanup runs last, after the tree links have been cut.
                    DisposeManagedResources();
                }

                // Set only when no exception occurred, so a failed disposal runs again on the next
                // Dispose call.
                this.disposed = true;
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; the caller is not told that disposal
                // failed.
                Log.Error(this, "Could not dispose item.", e);
            }
        }

        #endregion
    }
}
