/*
 * Drives a wizard page where the user enters a UNC share path, a user name and a password, and
 * must pass a connection check before moving forward. On load it fills the fields from saved
 * settings, from the parent wizard's first auto-run script, or from the Windows login. On unload
 * it writes the path and user back, and on Next it copies the path, user and password into every
 * script. A check first validates the path text on the dispatcher, then tries the share on a
 * background task with a snapshot of the credentials, and finally posts the result back to the
 * dispatcher. Any edit to the three fields clears the passed state and hides the messages, so
 * CanGoForward stays false until a fresh check succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;
using VisuNetCC.Wizards.General.Models.FactoryReset;
using DelegateCommand = DevExpress.Mvvm.DelegateCommand;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
    public class FactoryResetSelectNetworkSharePageViewModel : PageViewModelBase, ISupportWizardNextCommand, ISupportWizardBackCommand
    {
        /// <summary>
        /// Resolved through GetService on every access, so the dialog service comes from the
        /// services registered for this view model.
        /// </summary>
        private IFolderBrowserDialogService folderBrowserDialogService => GetService<IFolderBrowserDialogService>();

        #region Fields and Properties

        private string username = string.Empty;
        private string password = string.Empty;
        private string serverPath = string.Empty;
        private string successMessage = string.Empty;
        private string failMessage = string.Empty;
        private Visibility successVisibility = Visibility.Collapsed;
        private Visibility failVisibility = Visibility.Collapsed;
        private ICommand selectServerPathCommand;
        private ICommand checkConnectionCommand;
        /// <summary>
        /// True only after the last check succeeded for the current user, password and path, and
        /// this flag alone gates CanGoForward.
        /// </summary>
        private bool connectionChecked = false;
        private IDbProvider dbProvider;
        private IDispatcher dispatcher;
        /// <summary>
        /// Backing flag for CheckConnectionInProgress; while it is true the check command cannot
        /// execute, which stops overlapping checks.
        /// </summary>
        private bool checkConnectionInProgress;


        public string Username
        {
            get => username;
            set
            {
                // Only a real change invalidates the last check; assigning the same value keeps a
                // passed check and its message.
                if (username != value)
                {
                    connectionChecked = false;
                    ResetConnectionMessages();
                }
                SetProperty(ref username, value, nameof(Username));
            }
        }

        public string Password
        {
            get => password;
            set
            {
                if (password != value)
                {
                    connectionChecked = false;
                    ResetConnectionMessages();
                }
                SetProperty(ref password, value, nameof(Password));
            }
        }

        public string ServerPath
        {
            get => serverPath;
            set
            {
                if (serverPath != value)
                {
                    connectionChecked = false;
                    ResetConnectionMessages();
                }
                SetProperty(ref serverPath, value, nameof(ServerPath));
            }
        }

        public bool CheckConnectionInProgress
        {
            get => checkConnectionInProgress;
            set
            {
                // The field is assigned before SetProperty runs, so the explicit
                // RaisePropertyChanged is what notifies bindings of the new value.
                if (checkConnectionInProgress != value)
                {
                    checkConnectionInProgress = value;
                    SetProperty(ref checkConnectionInProgress, value, nameof(CheckConnectionInProgress));
                    RaisePropertyChanged(nameof(CheckConnectionInProgress));
                }
            }
        }

        public ICommand SelectServerPathCommand
        {
            get => selectServerPathCommand;
            set => SetProperty(ref selectServerPathCommand, value, nameof(SelectServerPathCommand));
        }
        public ICommand CheckConnectionCommand
        {
            get => checkConnectionCommand;
            set => SetProperty(ref checkConnectionCommand, value, nameof(CheckConnectionCommand));
        }

        public string SuccessMessage
        {
            get => successMessage;
            set => SetProperty(ref successMessage, value, nameof(SuccessMessage));
        }
        public string FailMessage
        {
            get => failMessage;
            set => SetProperty(ref failMessage, value, nameof(FailMessage));
        }
        public Visibility SuccessVisibility
        {
            get => successVisibility;
            set => SetProperty(ref successVisibility, value, nameof(SuccessVisibility));
        }
        public Visibility FailVisibility
        {
            get => failVisibility;
            set => SetProperty(ref failVisibility, value, nameof(FailVisibility));
        }

        #endregion
        #region Constructor

        public FactoryResetSelectNetworkSharePageViewModel()
        {
            ShowBackButton = true;
            ShowNextButton = true;
            ShowCancelButton = true;

            SelectServerPathCommand
                = new DelegateCommand(
                    execute: SelectServerPathCommandExecute
                );

            // CanExecuteMethod disables this command while a check runs, and CheckConnection calls
            // CommandManager.InvalidateRequerySuggested when it finishes so WPF queries CanExecute
            // again and the button re-enables.
            CheckConnectionCommand
                = new DelegateCommand(
                    execute: CheckConnectionCommandExecute,
                    canExecute: CanExecuteMethod
                );
        }


        /// <summary>
        /// Services are resolved before the parent check; every later cast of Parent to
        /// IAutoRunScriptWizardViewModel relies on this throw rejecting any other parent.
        /// </summary>
        public override void OnLoaded()
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            dispatcher = IoC.Instance.Get<IDispatcher>();
            if (Parent is not IAutoRunScriptWizardViewModel)
            {
                throw new Exception("Only AutoRunScriptWizardViewModels can use the NetworkSharePageView.");
            }
            LoadViewValues();
        }

        public override void OnUnloaded()
        {
            SaveViewValues();
        }
        #endregion
        #region Methods

        private void LoadViewValues()
        {
            // A path kept from an earlier visit to this page is left alone; only a blank or
            // whitespace path is filled from the last saved setting.
            if (string.IsNullOrWhiteSpace(ServerPath))
            {
                ServerPath = VisuNetCCSettingsService.Instance.LatestNetworkSharePath;
            }


            string? loadedUserName = ((IAutoRunScriptWizardViewModel)Parent)?.AutoRunScripts?.FirstOrDefault()
                ?.NetworkShareUser;
            if (!String.IsNullOrEmpty(loadedUserName))
            {
                this.Username = loadedUserName;

            }
            else
            {
                Username = GetLoggedInUserName();
            }
            // The password is taken from the first script only when a script exists, and it is
            // assigned even if it is empty.
            if (((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.Any())
            {
                AutoRunScriptWrapper wrapper = ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts.First();
                Password = wrapper.NetworkSharePasswordPlainText;
            }



        }

        /// <summary>
        /// Stores the path for the next run and copies the user and path into every script; the
        /// password is copied only on Next, by UpdateAutoRunScriptsWrapperWithNetworkShare.
        /// </summary>
        private void SaveViewValues()
        {
            VisuNetCCSettingsService.Instance.SetLatestNetworkSharePath(ServerPath);
            var wrapperList = ((IAutoRunScriptWizardViewModel)Parent)?.AutoRunScripts;
            if (wrapperList != null)
            {
                foreach (AutoRunScriptWrapper wrapper in wrapperList)
                {
                    wrapper.NetworkShareUser = Username;
                    wrapper.NetworkSharePath = ServerPath;
                }
            }
        }

        private bool ContainsFactoryReset600()
        {
            bool containsFactoryReset600 = false;
            List<int> selectedIds = Parent.SelectedDeviceIds;
            using (Db.Db db = this.dbProvider.GetDb())
            {
                foreach (var device in db.Devices.Include(x => x.OnlineData).Where(x => selectedIds.Contains(x.Id)))
                {
                    if (device?.OnlineData?.OnlineData?.FactoryResetVersion == null)
                    {
                        Log.Debug(this, $"Could not get the online data of device {device.Name}");
                        continue;
                    }
                    if (!Version.TryParse(device?.OnlineData?.OnlineData?.FactoryResetVersion,
                            out Version? factoryResetVersion))
                    {
                        Log.Debug(this,
                            $"Could not parse the Factory Reset Version of device {device.Name}");
                        continue;
                    }
                    if (factoryResetVersion == null)
                    {
                        Log.Debug(this,
                            $"Could not parse the Factory Reset Version of device {device.Name}");
                        continue;
                    }
                    if (factoryResetVersion >= new Version(6, 0, 0, 0) &&
                        factoryResetVersion <= new Version(6, 0, 0, 218))
                    {
                        containsFactoryReset600 = true;
                    }
                }
            }
            return containsFactoryReset600;
        }

        private void SelectServerPathCommandExecute()
        {
            string startPath = this.ServerPath;
            // Only an exactly empty path falls back to "Network" as the dialog's start location;
            // any other text, even whitespace, is passed as given.
            if (startPath != string.Empty)
            {
                this.folderBrowserDialogService.StartPath = startPath;
            }
            else
            {
                this.folderBrowserDialogService.StartPath = "Network";
            }
            // A confirmed selection replaces the path, which clears the passed state, and then
            // starts a new check without waiting for it.
            if (this.folderBrowserDialogService.ShowDialog())
            {
                this.ServerPath = this.folderBrowserDialogService.ResultPath;
                this.CheckConnection().FireAndForget();
            }
        }

        private string GetLoggedInUserName()
        {
            string? domain = Environment.UserDomainName;
            string? userName = Environment.UserName;

            if (domain != null && userName != null)
            {
                return domain + "\\" + userName;
            }
            return string.Empty;
        }

        private void CheckConnectionCommandExecute()
        {
            CheckConnection().FireAndForget();
        }


        private bool CanExecuteMethod()
        {
            return !CheckConnectionInProgress;
        }

        /// <summary>
        /// Runs in three phases: path validation on the dispatcher, the share connection on a
        /// thread-pool task, then result handling back on the dispatcher. Every exit clears
        /// CheckConnectionInProgress and re-queries the commands.
        /// </summary>
        private async Task CheckConnection()
        {
            bool networkPathValid = true;
            await this.dispatcher.InvokeAsync(() =>
            {

                CheckConnectionInProgress = true;
                RaisePropertiesChanged();
                ResetConnectionMessages();
                // Trimming runs before validation, so "\\server\share\" is checked as
                // "\\server\share"; the change goes through the ServerPath setter and clears any
                // earlier result.
                TrimmNetworkPath();
                string checkNetworkPathMessage = CheckNetworkPath(this.ServerPath);
                if (!string.IsNullOrEmpty(checkNetworkPathMessage))
                {
                    networkPathValid = false;
                    this.connectionChecked = false;
                    ShowFailMessage($"Connection Failed: {checkNetworkPathMessage}");
                    this.CheckConnectionInProgress = false;
                    CommandManager.InvalidateRequerySuggested();
                    // This return only leaves the lambda; networkPathValid carries the failure out
                    // so the method stops before connecting.
                    return;
                }
            });
            if (!networkPathValid)
            {
                return;
            }

            // Check Network Path Availability
            INetworkShareService networkShareService = IoC.Instance.Get<INetworkShareService>();
            // Username, Password and ServerPath are copied before the task starts, so the result
            // can be matched against the values current when it finishes.
            string checkedUsername = this.Username;
            string checkedPassword = this.Password;
            string checkedServerPath = this.ServerPath;
            bool credentialsValid = await Task.Run(() => networkShareService.ConnectToNetworkShare(checkedUsername, checkedPassword, checkedServerPath));
            await this.dispatcher.InvokeAsync(() =>
            {
                // If any field changed while the connection ran, the result no longer matches the
                // inputs and is dropped without a message; the setters have already cleared the
                // passed state.
                if (checkedUsername != this.Username || checkedPassword != this.Password || checkedServerPath != this.ServerPath)
                {
                    this.CheckConnectionInProgress = false;
                    CommandManager.InvalidateRequerySuggested();
                    return;
                }
                if (!credentialsValid)
                {
                    this.connectionChecked = false;
                    ShowFailMessage(
                        "Connection Failed: Could not connect to the server. Network credentials or path not valid.");

                    this.CheckConnectionInProgress = false;
                    CommandManager.InvalidateRequerySuggested();
                    return;
                }
                this.connectionChecked = true;
                ShowSuccessMessage("Connection Success");
                this.CheckConnectionInProgress = false;
                CommandManager.InvalidateRequerySuggested();
            });
        }

        private void TrimmNetworkPath()
        {
            // Removes only one trailing backslash, so a path ending in two backslashes still ends
            // in one.
            if (this.ServerPath.EndsWith("\\"))
            {
                // Remove last char
                this.ServerPath = this.ServerPath.Remove(this.ServerPath.Length - 1, 1);
            }
        }

        private string CheckNetworkPath(string networkPath)
        {
            if (!networkPath.StartsWith(@"\\"))
            {
                Log.Warn(this, "Network Path not valid: " + networkPath);
                return @"Network Server Path not valid. Expected: \\server\share\";
            }

            // Splitting on backslash yields two leading empty parts: "\\server\share" gives four
            // parts and passes, while "\\server" gives three and fails.
            if (networkPath.Split('\\').Length < 4)
            {
                Log.Warn(this, "Network Path not valid: " + networkPath);
                return @"Network Server Path not valid. Expected: \\server\share\";
            }

            char[] invalidChars = Path.GetInvalidPathChars();
            foreach (var invalidChar in invalidChars)
            {
                if (networkPath.Contains(invalidChar))
                {
                    Log.Warn(this, "Network Path not valid. Invalid char detected: " + networkPath);
                    return @"Network Server Path not valid. Invalid char detected. Expected: \\server\share\";
                }
            }

            // The device query runs only when the earlier checks pass, because each of them
            // returns first; it runs inside the dispatcher block of CheckConnection.
            if (ContainsFactoryReset600() && networkPath.Contains(' '))
            {
                Log.Warn(this,
                    "Factory Reset 6.0.0.218 detected, spaces in path not allowed: " + networkPath);
                return "Factory Reset Version 6.0.0 does not support spaces in the network path. Use a different path or update the Factory Reset.";
            }

            // An empty string means the path is valid; any other text is the reason shown after
            // "Connection Failed: ".
            return string.Empty;
        }

        /// <summary>
        /// Hides both messages but leaves their text in place.
        /// </summary>
        private void ResetConnectionMessages()
        {
            SuccessVisibility = Visibility.Collapsed;
            FailVisibility = Visibility.Collapsed;
        }
        private void ShowSuccessMessage(string message)
        {
            SuccessMessage = message;
            SuccessVisibility = Visibility.Visible;
        }
        private void ShowFailMessage(string message)
        {
            FailMessage = message;
            FailVisibility = Visibility.Visible;
        }
        /// <summary>
        /// Unlike SaveViewValues, this also writes the plain-text password into every script.
        /// </summary>
        private void UpdateAutoRunScriptsWrapperWithNetworkShare()
        {
            foreach (var wrapper in ((IAutoRunScriptWizardViewModel)Parent).AutoRunScripts)
            {
                wrapper.NetworkSharePath = this.ServerPath;
                wrapper.NetworkShareUser = this.Username;
                wrapper.NetworkSharePasswordPlainText = this.Password;
            }
        }
        #endregion

        /// <summary>
        /// Runs when the wizard moves on, so the scripts receive the values that passed the check.
        /// </summary>
        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            this.UpdateAutoRunScriptsWrapperWithNetworkShare();
        }

        /// <summary>
        /// Any edit to the user, password or path clears this, so moving forward needs a check that
        /// succeeded on the current values.
        /// </summary>
        public bool CanGoForward => this.connectionChecked;


        public void OnGoForward(CancelEventArgs e)
        {
        }

        public bool CanGoBack => true;

        public void OnGoBack(CancelEventArgs e)
        {
        }
    }
}
