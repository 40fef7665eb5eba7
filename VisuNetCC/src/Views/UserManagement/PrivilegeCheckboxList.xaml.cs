/*
 * Shows one checkbox per privilege in PrivilegesSource and keeps the ticks in step with the
 * SelectedPrivileges list in both directions. Assigning a new source clears and rebuilds the
 * boxes, then reapplies checked states. Assigning a new selection list re-ticks the existing
 * boxes, with their handlers detached. A user click adds the box's privilege to the list or
 * removes it through Checkbox_Checked. Boxes are enabled only while a selection list is set and
 * IsReadOnly is false, so every property callback refreshes that state.
 */
namespace VisuNetCC.Views.UserManagement
{
    using DevExpress.Mvvm;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.DataTypes;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    ///  This control displays privileges as a list of checkboxes.
    ///  If <see cref="IsReadOnly"/> is set, the checkboxes are disabled.
    /// </summary>
    public partial class PrivilegeCheckboxList : UserControl
    {
        #region PRIVATE FIELDS

        /// <summary>
        /// Resolved once from the IoC container when the control first loads outside the designer.
        /// </summary>
        private IMessenger messenger;

        #endregion

        #region CTOR

        public PrivilegeCheckboxList()
        {
            this.InitializeComponent();
        }

        #endregion

        #region PUBLIC PROPERTIES

        public BindingListEx<Privilege> SelectedPrivileges
        {
            get => (BindingListEx<Privilege>)this.GetValue(SelectedPrivilegesProperty);
            set => this.SetValue(SelectedPrivilegesProperty, value);
        }

        public IEnumerable<Privilege> PrivilegesSource
        {
            get => (IEnumerable<Privilege>)this.GetValue(PrivilegesSourceProperty);
            set => this.SetValue(PrivilegesSourceProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)this.GetValue(IsReadOnlyProperty);
            set => this.SetValue(IsReadOnlyProperty, value);
        }

        #endregion

        #region STATIC PROPERTIES AND CALLBACKS

        public static readonly DependencyProperty SelectedPrivilegesProperty = DependencyProperty.Register(
            nameof(SelectedPrivileges),
            typeof(BindingListEx<Privilege>),
            typeof(PrivilegeCheckboxList),
            new PropertyMetadata(null, OnSelectedPrivilegesChanged));

        public static readonly DependencyProperty PrivilegesSourceProperty = DependencyProperty.Register(
            nameof(PrivilegesSource),
            typeof(IEnumerable<Privilege>),
            typeof(PrivilegeCheckboxList),
            new PropertyMetadata(null, OnPrivilegesSourceChanged));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly),
            typeof(bool),
            typeof(PrivilegeCheckboxList),
            new PropertyMetadata(false, OnReadOnlyChanged));

        private static void OnSelectedPrivilegesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PrivilegeCheckboxList checkboxList) return;

            // update control
            checkboxList.SetEnabledOrDisabled();

            // check boxes if sources are available
            if (checkboxList.SelectedPrivileges is null) return;
            // Built once per refresh so each box's membership test is a set lookup rather than a
            // list scan.
            var hashSet = new HashSet<Privilege>(checkboxList.SelectedPrivileges);
            // The cast assumes every child is a CheckBox, which holds because AddCheckBox is the
            // only code adding children.
            foreach (CheckBox checkbox in checkboxList.checkBoxContainer.Children)
            {
                // Handlers are detached while IsChecked is set from the list. Otherwise the
                // Checked event would add the privilege to the list it was just read from. For
                // example, a list holding A would become A, A.
                checkboxList.RemoveEventHandlersFromCheckBox(checkbox);
                checkbox.IsChecked = hashSet.Contains((Privilege)checkbox.Tag);
                checkboxList.AddEventHandlersToCheckBox(checkbox);
            }
        }

        private static void OnPrivilegesSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not PrivilegeCheckboxList checkboxList) return;

            // update control
            checkboxList.SetEnabledOrDisabled();

            // rebuild controls
            checkboxList.ClearCheckBoxes();
            // A null source leaves the container empty, and the following selection refresh then
            // has no boxes to tick.
            if (checkboxList.PrivilegesSource != null)
            {
                foreach (var privilege in checkboxList.PrivilegesSource)
                {
                    // New boxes start unchecked; their states come from the selection refresh that
                    // runs after the loop.
                    checkboxList.AddCheckBox(privilege);
                }
            }

            // reset checked states
            OnSelectedPrivilegesChanged(checkboxList, e);
        }

        private static void OnReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PrivilegeCheckboxList checkboxList)
            {
                // Uses the incoming value directly; this equals IsReadOnly at this point.
                checkboxList.SetEnabledOrDisabled((bool)e.NewValue);
            }
        }

        #endregion

        // EVENT HANDLER

        private void Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is not CheckBox cb) return;
            // Without a list there is nowhere to record the click; the boxes are disabled in that
            // case anyway.
            if (this.SelectedPrivileges == null) return;

            // Serves both Checked and Unchecked. A null IsChecked (indeterminate) counts as
            // unchecked and removes the privilege.
            if (cb.IsChecked.HasValue && cb.IsChecked.Value)
            {
                ((Collection<Privilege>)this.SelectedPrivileges).Add((Privilege)cb.Tag);
            }
            else
            {
                ((Collection<Privilege>)this.SelectedPrivileges).Remove((Privilege)cb.Tag);
            }
        }

        // HELPER FUNCTIONS

        private void ClearCheckBoxes()
        {
            this.checkBoxContainer.Children.Clear();
        }

        private void AddCheckBox(Privilege key)
        {
            // The resource key is "PRIVILEGE_" plus the privilege's string form. A missing key
            // makes GetString return null, giving a box with no label.
            string name = VisuNetCC.Properties.UserManagement.ResourceManager.GetString("PRIVILEGE_" + key.ToString());
            var cb = new CheckBox
            {
                Content = name,
                Tag = key
            };
            // Handlers are attached at creation, so later programmatic ticks must detach them as
            // OnSelectedPrivilegesChanged does.
            this.AddEventHandlersToCheckBox(cb);
            this.checkBoxContainer.Children.Add(cb);
        }

        public void SetEnabledOrDisabled() => SetEnabledOrDisabled(this.IsReadOnly);

        public void SetEnabledOrDisabled(bool isReadOnly)
        {
            // Cast throws if any child is not a CheckBox; ToList is needed only to call ForEach.
            this.checkBoxContainer.Children.Cast<CheckBox>().ToList()
                .ForEach(cb => cb.IsEnabled = this.SelectedPrivileges != null && !isReadOnly);
        }

        /// <summary>
        /// Detaches both events, mirroring AddEventHandlersToCheckBox, so no handler stays attached
        /// to a box.
        /// </summary>
        public void RemoveEventHandlersFromCheckBox(CheckBox cb)
        {
            cb.Checked -= this.Checkbox_Checked;
            cb.Unchecked -= this.Checkbox_Checked;
        }

        public void AddEventHandlersToCheckBox(CheckBox cb)
        {
            cb.Checked += this.Checkbox_Checked;
            cb.Unchecked += this.Checkbox_Checked;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;

            // Keeps the first resolved instance across repeated Loaded events.
            if (this.messenger == null)
            {
                this.messenger = IoC.Instance.Get<IMessenger>();
            }
        }
    }
}
