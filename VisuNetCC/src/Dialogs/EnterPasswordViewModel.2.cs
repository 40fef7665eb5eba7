/*
 * Model for a dialog that asks for host, user name and password. It keeps separate names in
 * Shell5UserName and Shell6UserName and routes UserName to one of them by IsShell6Device.
 * Switching that flag raises a change for UserName, so the bound field shows the other stored
 * name. The Info command opens a generic info dialog through the dialog service resolved in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure;
using VisuNetCC.Properties;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class EnterPasswordViewModel : ViewModelBase
    {
        bool isShell6Device;
        readonly IDialogService dialogService;
        public static EnterPasswordViewModel Create()
        {
            return ViewModelSource.Create(() => new EnterPasswordViewModel());
        }

        public virtual string Host { get; set; } = string.Empty;
        public virtual string Password { get; set; } = string.Empty;

        protected EnterPasswordViewModel()
        {
            // The dialog service is taken from the container once, at construction, and is used
            // later by Info.
            dialogService = IoC.Instance.Get<IDialogService>();
            // In the designer a sample password is set so the layout has content to show.
            if (IsInDesignMode) { Password = "foo"; }
        }

        public virtual string UserName
        {
            // Setting UserName writes only the field that matches the current flag, so the other
            // name keeps its value across switches.
            get { return IsShell6Device ? Shell6UserName : Shell5UserName; }
            set
            {
                if (IsShell6Device) Shell6UserName = value;
                else Shell5UserName = value;
            }
        }

        public virtual string Shell5UserName { get; set; }
        public virtual string Shell6UserName { get; set; }

        #region Delegate commands

        [Command]
        public void Info()
        {
            string id = "Enter Password";
            string info = Strings.EnterPasswordViewModel_Info_Test;
            UICommand OkayButton = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };
            // The id string is passed to ShowDialog as the dialog title and also appears in the
            // subtitle text.
            var detailDialogVM = new GenericInfoViewModel("Info", $"All infos about '{id}'", info);
            IEnumerable<UICommand> commands = new[] { OkayButton };
            dialogService.ShowDialog(commands, id, "GenericInfoDialog", detailDialogVM);
        }
        #endregion

        public bool IsShell6Device
        {
            get { return isShell6Device; }
            set
            {
                // UserName has no backing field of its own, so its change notice is raised by hand
                // after the flag changes.
                SetProperty(ref isShell6Device, value, nameof(IsShell6Device));
                RaisePropertyChanged(() => UserName);
            }
        }
    }
}
