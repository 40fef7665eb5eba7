/*
 * Turns mouse and keyboard input on a tree of device groups and devices into calls on the
 * RmDevicesViewModel held in DataContext. A left press records the device item under the cursor,
 * the element that was hit and the press position. A mouse move starts a drag only when the press
 * has lasted 400 ms and the cursor has moved more than 6 units, and a drop on a group or root item
 * reassigns the device. A right click selects the item and opens a context menu chosen by its
 * type. Held keys are tracked so that Ctrl+V can paste a profile onto a device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VisuNetCC.DataTypes.Tree;
using VisuNetCC.Extensions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Views.RMDevices
{
    public partial class RMDevicesNavView
    {
        /// <summary>
        /// Keys held within the tree, each stored once. The list is cleared when keyboard focus
        /// leaves, so keys released elsewhere don't linger.
        /// </summary>
        private readonly List<Key> pressedKeys = new List<Key>();
        /// <summary>
        /// Restarted on press and reset to zero on release, so a move after release never passes
        /// the 400 ms check.
        /// </summary>
        private readonly Stopwatch mousePressedStopWatch = new Stopwatch();
        /// <summary>
        /// Press position relative to this view, or null while there is no drag candidate.
        /// </summary>
        private Point? clickPos = null;
        private TreeViewRMItem rmToDrag;
        private DependencyObject rmDoToDrag;
        /// <summary>
        /// DoDragDrop returns only when the drag has ended, so this flag turns true after the drop
        /// is handled. It then blocks new drags until the next press or release clears it.
        /// </summary>
        private bool draggingInProgress = false; 

        /// <summary>
        /// Read from DataContext on each access, and null when DataContext holds another type.
        /// </summary>
        private RmDevicesViewModel ViewModel => DataContext as RmDevicesViewModel;
        private IPrivilegeService PrivilegeService => IoC.Instance.Get<IPrivilegeService>();
        /// <summary>
        /// Without ManageDevices no drag candidate is recorded, so no drag or reassignment can
        /// happen.
        /// </summary>
        private bool CanDragAndDrop => PrivilegeService.HasPrivilege(Privilege.ManageDevices);
        
        public RMDevicesNavView()
        {
            InitializeComponent();
            treeView.PreviewMouseLeftButtonDown += OnLeftButtonDown;
            // Mouse move is tracked on the whole view, so movement outside the tree also counts
            // toward the drag distance.
            MouseMove += OnMouseMove;
            treeView.PreviewMouseLeftButtonUp += OnLeftButtonUp;

            Drop += OnDrop;

            treeView.KeyDown += OnKeyDown;
            treeView.KeyUp += OnKeyUp;
            treeView.IsKeyboardFocusWithinChanged += (s, e) =>
            {
                if (!treeView.IsKeyboardFocusWithin)
                    pressedKeys.Clear();
            };
            treeView.MouseUp += TreeView_MouseUp;
            treeView.SelectedItemChanged += OnSelectedItemChanged;
        }

        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                var originalSource = e.OriginalSource as DependencyObject;
                var treeViewItem = originalSource?.FindParent<TreeViewItem>()?.DataContext;
                if (treeViewItem == null)
                    return;

                // The item under the cursor becomes the selection before its menu opens.
                ViewModel.SelectedTreeItemChanged(treeViewItem as TreeViewItemBase);

                // The checks use exact types, so subclasses open no menu, and root items are told
                // apart only by their TreeName text.
                if (treeViewItem.GetType() == typeof(TreeViewRootItem) && ((TreeViewRootItem) treeViewItem).TreeName == "Remote Monitors")
                {
                    ContextMenuGroup.ShowPopup(e.OriginalSource as UIElement);
                }
                else if (treeViewItem.GetType() == typeof(TreeViewGroup))
                {
                    ContextMenuGroup.ShowPopup(e.OriginalSource as UIElement);
                }
                else if (treeViewItem.GetType() == typeof(TreeViewRootItem) && ((TreeViewRootItem)treeViewItem).TreeName == "Dynamic Groups")
                {
                    ContextMenuDynamicGroup.ShowPopup(e.OriginalSource as UIElement);
                }
                else if (treeViewItem.GetType() == typeof(TreeViewDynamicGroup))
                {
                    ContextMenuDynamicGroup.ShowPopup(e.OriginalSource as UIElement);                    
                }
                else if (treeViewItem.GetType() == typeof(TreeViewRMItem))
                {
                    ContextMenuDevice.ShowPopup(e.OriginalSource as UIElement);
                }
            }
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ViewModel.SelectedTreeItemChanged(treeView.SelectedItem as TreeViewItemBase);
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var treeViewItem = (e.OriginalSource as DependencyObject)?.FindParent<TreeViewItem>()?.DataContext;

            // A drop on a group moves the device into that group, and a drop on a root item passes
            // null instead of a group id. A drop on any other item changes nothing, but the drag
            // state is still cleared.
            if (treeViewItem is TreeViewGroup groupItem && rmToDrag?.TreeName != null)
            {
                ViewModel.ReassignRm(rmToDrag.DeviceId, groupItem.DeviceGroupId);
            }

            if (treeViewItem is TreeViewRootItem && rmToDrag?.TreeName != null)
            {
                ViewModel.ReassignRm(rmToDrag.DeviceId, null);
            }

            EndDragAndDrop();
        }

        private void OnLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears state left from an earlier press, including a drag flag still set, before
            // timing this press.
            EndDragAndDrop();
            mousePressedStopWatch.Restart();

            if (!CanDragAndDrop)
                return;

            TreeViewItem treeViewItem = (e.OriginalSource as DependencyObject)?.FindParent<TreeViewItem>();
            if (treeViewItem?.DataContext is TreeViewRMItem)
            {
                rmToDrag = treeViewItem.DataContext as TreeViewRMItem;
                rmDoToDrag = e.OriginalSource as DependencyObject;
                // Taken relative to this view, like the position in OnMouseMove, so the distance
                // uses the same coordinates.
                clickPos = e.GetPosition(this);
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point currentPos = e.GetPosition(this);
            if (ShouldStartDragAndDrop(currentPos))
            {
                StartDragAndDrop();
            }
        }

        private void OnLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mousePressedStopWatch.Reset();
            if (draggingInProgress)
            {
                EndDragAndDrop();
            }
            else
            {
                // A plain click also reports the item, because SelectedItemChanged does not fire
                // when an already selected item is clicked again.
                var originalSource = (e.OriginalSource as DependencyObject)?.FindParent<TreeViewItem>();
                if (originalSource?.DataContext is TreeViewItemBase)
                {
                    ViewModel.SelectedTreeItemChanged(originalSource?.DataContext as TreeViewItemBase);
                }
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Auto-repeat raises KeyDown many times, and this check keeps a single entry per key.
            if (!pressedKeys.Contains(e.Key))
                pressedKeys.Add(e.Key);
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left)
            {
                // After an arrow key is released, the focused item is reported as the selection.
                if ((e.OriginalSource as TreeViewItem)?.DataContext is TreeViewItemBase == true)
                {
                    ViewModel.SelectedTreeItemChanged((e.OriginalSource as TreeViewItem)?.DataContext as TreeViewItemBase);
                }
            }
            else if (e.Key == Key.Delete)
            {
                if ((e.OriginalSource as TreeViewItem)?.DataContext is TreeViewItemBase)
                {
                    var entry = (e.OriginalSource as TreeViewItem)?.DataContext as TreeViewItemBase;
                    if (entry?.GetType() == typeof(TreeViewRMItem))
                    {
                        ViewModel.DeleteDevice();
                    }
                }
            }

            // Pasting triggers on the release of any key while V and either Ctrl key are held, for
            // example releasing V with LeftCtrl down. It runs before the released key leaves the
            // list.
            if (pressedKeys.Contains(Key.V))
            {
                if (pressedKeys.Contains(Key.LeftCtrl) || pressedKeys.Contains(Key.RightCtrl))
                {
                    if ((e.OriginalSource as TreeViewItem)?.DataContext is TreeViewItemBase)
                    {
                        //check if a device is selected
                        var entry = (e.OriginalSource as TreeViewItem)?.DataContext as TreeViewItemBase;
                        if (entry?.GetType() == typeof(TreeViewRMItem))
                        {
                            if (ViewModel.CanPasteProfile())
                            {
                                ViewModel.PasteProfile();
                            }
                        }
                    }
                }
            }

            // Each key is in the list at most once, so its single copy is removed here.
            pressedKeys.Remove(e.Key);
        }

        #region drag & drop

        private bool ShouldStartDragAndDrop(Point currentPos)
        {
            if (draggingInProgress)
                return false;

            if (rmToDrag == null || clickPos == null)
                return false;

            var timeDiff = mousePressedStopWatch.ElapsedMilliseconds;
            // Example: a press held 500 ms and moved by (4, 5) gives a distance of sqrt(41), about
            // 6.4, so the drag starts. A move by (3, 4) gives 5, so it does not.
            if (timeDiff < 400)
                return false;

            Vector delta = currentPos - clickPos.Value;
            var eukl = Math.Sqrt((Math.Pow(delta.X, 2) + Math.Pow(delta.Y, 2)));
            return eukl > 6;
        }

        private void StartDragAndDrop()
        {
            try
            {
                // The hit element is both the drag source and the drag data. If DoDragDrop throws,
                // the error is logged and the drag state is left as it was.
                DragDrop.DoDragDrop(rmDoToDrag, rmDoToDrag, DragDropEffects.Move);
                draggingInProgress = true;
            }
            catch (Exception e)
            {
                Log.Error(this, "Error on Drag & Drop start.", e);
            }
        }

        private void EndDragAndDrop()
        {
            // All four values are reset together, so ShouldStartDragAndDrop never sees part of a
            // stale candidate.
            rmToDrag = null;
            rmDoToDrag = null;
            clickPos = null;
            draggingInProgress = false;
        }

        #endregion drag & drop
    }
}
