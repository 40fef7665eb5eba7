/*
 * Backs the password entry dialog with a POCO view model that holds the host, the password and two
 * separate user names for Shell5 and Shell6 devices. UserName forwards to one of the two stored
 * names as chosen by IsShell6Device. Setting that flag raises a change for UserName so bindings
 * reread it. The Info command shows a generic info dialog through the dialog service resolved from
 * the IoC container at construction.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using Infrastructure;
    using Properties;

    [POCOViewModel]
    public class EnterPasswordViewModel : ViewModelBase
    {
        private bool isShell6Device;

        public static EnterPasswordViewModel Create()
        {
            return ViewModelSource.Create(() => new EnterPasswordViewModel());
        }

        public virtual string Host { get; set; } = string.Empty;

        public virtual string Password { get; set; } = string.Empty;

        private readonly IDialogService dialogService;

        protected EnterPasswordViewModel()
        {
            dialogService = IoC.Instance.Get<IDialogService>();
            if (IsInDesignMode)
            {
                Password = "foo";
            }
        }

        /// <summary>
        /// Switching IsShell6Device does not copy the name across, so each device kind keeps its
        /// own value. For example, after a name is typed with the flag false and the flag is then
        /// set true, UserName reads Shell6UserName instead.
        /// </summary>
        public virtual string UserName
        {
            get
            {
                if (IsShell6Device)
                {
                    return Shell6UserName;
                }
                else
                {
                    return Shell5UserName;
                }
            }
            set
            {
                if (IsShell6Device)
                {
                    Shell6UserName = value;
                }
                else
                {
                    Shell5UserName = value;
                }
            }

        }
        public virtual string Shell5UserName { get; set; }

        public virtual string Shell6UserName { get; set; }

        [Command]
        public void Info()
        {
            var title = "Enter Password";
            var message = Strings.EnterPasswordViewModel_Info_Test;
            var uiCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };

            var vm = new GenericInfoViewModel("Info", $"All infos about '{title}'", message);
            dialogService.ShowDialog(new DevExpress.Mvvm.UICommand[] { uiCommand }, title, "GenericInfoDialog", vm);
        }

        public bool IsShell6Device
        {
            get
            {
                return isShell6Device;
            }
            set
            {
                SetProperty(ref isShell6Device, value, nameof(IsShell6Device));
                // Needed because UserName has no backing field of its own; without this raise, a
                // bound view keeps showing the other device kind's name.
                RaisePropertiesChanged(nameof(UserName));
            }
        }
    }
}
