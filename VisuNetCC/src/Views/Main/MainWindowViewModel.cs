/*
 * Runs the main window: it opens, creates and saves projects, logs in automatically as the admin
 * user when it can, and keeps the ribbon status bar in sync (project name, user and device
 * counts). Collaborators come partly from the constructor and partly from IoC.Instance, and the
 * messenger handlers registered last call back into the same status-bar refresh. After a create,
 * open or welcome command succeeds, the project name and path are read back from dbProjectService
 * and ProjectLogin runs. ProjectLogin then either warns that the admin has no password or falls
 * back to the change-user command. The dirty flag from MainWindowIsDirtyCollector drives the save
 * prompts and the trailing "*" in the title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Commands;
using VisuNetCC.Db;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.Views.RMDevices;
using VisuNetCC.Views.UserManagement;

namespace VisuNetCC.Views.Main
{
   /// <summary>
   /// Built through DevExpress POCO: each [Command] method becomes a bindable command, and a
   /// matching public Can... method, where one exists, serves as its CanExecute check. That is why
   /// the constructor is protected and instances come only from Create.
   /// </summary>
   [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
   [SuppressMessage("ReSharper", "VirtualMemberCallInConstructor")]
   [POCOViewModel]
   public class MainWindowViewModel : ViewModelBase
   {
      #region Constructor
      /// <summary>
      /// Pairs a view name with the view model instance to show in it; SelectedViewModel passes
      /// both to NavigationService.Navigate when the selection changes.
      /// </summary>
      public class ViewViewModelItem
      {
         #region View

         /// <summary>
         /// Gets or sets the View.
         /// </summary>
         /// <value>
         /// The View.
         /// </value>
         public string View { get; set; }

         #endregion

         #region ViewModel

         /// <summary>
         /// Gets or sets the ViewModel.
         /// </summary>
         /// <value>
         /// The ViewModel.
         /// </value>
         public NavigationViewModelBase ViewModel { get; set; }

         #endregion
      }
      /// <summary>
      /// Protected so that ViewModelSource can build its runtime subclass; callers go through
      /// Create.
      /// </summary>
      protected MainWindowViewModel(IMessenger messenger, IPrivilegeService privilegeService,
                                                   OpenProjectCommand openProjectCommand,
                                                   CreateProjectCommand createProjectCommand,
                                                   SaveProjectCommand saveProjectCommand,
                                                   SaveAsProjectCommand saveAsProjectCommand,
                                                   ChangeProjectPasswordCommand changeProjectPasswordCommand,
                                                   ChangeUserCommand changeUserCommand,
                                                   IDbProjectService dbProjectService)
      {
         // In the designer nothing is resolved or registered, so every service field stays null
         // and Items stays unset there.
         if (IsInDesignMode)
         {
            return;
         }

         this.messenger = messenger;
         this.privilegeService = privilegeService;
         // Collaborators that are not constructor parameters are resolved from IoC.Instance here,
         // so the container must be set up before Create is called.
         welcomeCommand = IoC.Instance.Get<WelcomeCommand>();
         this.openProjectCommand = openProjectCommand;
         this.createProjectCommand = createProjectCommand;
         this.saveProjectCommand = saveProjectCommand;
         this.saveAsProjectCommand = saveAsProjectCommand;
         this.changeProjectPasswordCommand = changeProjectPasswordCommand;
         this.changeUserCommand = changeUserCommand;
         changeOwnPasswordCommand = IoC.Instance.Get<ChangeOwnPasswordCommand>();
         this.dbProjectService = dbProjectService;
         mainWindowIsDirtyCollector = new MainWindowIsDirtyCollector();
         dispatcherService = IoC.Instance.Get<IDispatcher>();
         dbProvider = IoC.Instance.Get<IDbProvider>();
         actionService = IoC.Instance.Get<IActionService>();
         licenseManagerCommand = IoC.Instance.Get<LicenseManagerCommand>();
         credentialWizardCommand = IoC.Instance.Get<CredentialWizardCommand>();
         exportDataCommand = IoC.Instance.Get<ExportDataCommand>();
         // Only one navigation entry exists; nothing is shown in the frame until SelectedViewModel
         // is set to it.
         Items = new ObservableCollection<ViewViewModelItem>()
            {
               new ViewViewModelItem()
                  {
                     View = "RMDevicesView",
                     ViewModel = RmDevicesViewModel.Create()
                  }
            };
         ClearActionHistoryCommand = new DelegateCommand(ClearActionHistoryCommandExecute);
         // Registration comes last so that any message handler that runs already finds every
         // service field assigned.
         RegisterMessages();
      }
      #endregion

      /// <summary>
      /// ViewModelSource.Create wraps the constructor call so the generated subclass supplies
      /// change notification and the commands for the [Command] methods.
      /// </summary>
      public static MainWindowViewModel Create(IMessenger messenger,
                                               IPrivilegeService privilegeService,
                                               OpenProjectCommand openProjectCommand,
                                               CreateProjectCommand createProjectCommand,
                                               SaveProjectCommand saveProjectCommand,
                                               SaveAsProjectCommand saveAsProjectCommand,
                                               ChangeProjectPasswordCommand changeProjectPasswordCommand,
                                               ChangeUserCommand changeUserCommand,
                                               IDbProjectService dbProjectService)
      {
         return ViewModelSource.Create(() => new MainWindowViewModel(messenger,
                                                                     privilegeService,
                                                                     openProjectCommand,
                                                                     createProjectCommand,
                                                                     saveProjectCommand,
                                                                     saveAsProjectCommand,
                                                                     changeProjectPasswordCommand,
                                                                     changeUserCommand,
                                                                     dbProjectService));
      }

      #region Private vars

      /// <summary>
      /// Starts at the expanded height of 150 that ShowActionHistory also uses. Any height above 20
      /// counts as expanded (see ActionHistoryHeight).
      /// </summary>
      private GridLength actionHistoryHeight = new GridLength(150);
      /// <summary>
      /// Left at the enum default, which is Visibility.Visible, so the hide button shows at start
      /// while the show button starts collapsed.
      /// </summary>
      private Visibility hideActionHistoryVisibility;
      private Visibility showActionHistoryVisibility = Visibility.Collapsed;
      private string currentUserName = string.Empty;
      private string currentProjectName = string.Empty;
      private string currentProjectToolTip = string.Empty;
      private string totalDevices = string.Empty;
      private string onlineDevices = string.Empty;
      private string maintenanceDevices = string.Empty;
      private string faultDevices = string.Empty;
      private string offlineDevices = string.Empty;
      private readonly IMessenger messenger;

      private readonly IPrivilegeService privilegeService;
      private readonly WelcomeCommand welcomeCommand;
      private readonly OpenProjectCommand openProjectCommand;
      private readonly CreateProjectCommand createProjectCommand;
      private readonly ChangeUserCommand changeUserCommand;
      private readonly SaveProjectCommand saveProjectCommand;
      private readonly SaveAsProjectCommand saveAsProjectCommand;
      private readonly ChangeProjectPasswordCommand changeProjectPasswordCommand;
      private readonly IDbProjectService dbProjectService;
      private readonly ChangeOwnPasswordCommand changeOwnPasswordCommand;
      private readonly LicenseManagerCommand licenseManagerCommand;
      private readonly CredentialWizardCommand credentialWizardCommand;
      private readonly IDispatcher dispatcherService;
      private readonly IDbProvider dbProvider;
      private readonly ExportDataCommand exportDataCommand;
      private readonly MainWindowIsDirtyCollector mainWindowIsDirtyCollector;
      private readonly IActionService actionService;
      private string projectFilePath;
      private string version;
      private string projectFileName = string.Empty;
      #endregion

      #region Protected vars
      /// <summary>
      /// Looked up lazily by the key "frameNavigationService" and cached; OnViewUnloaded clears the
      /// cache so the next access looks it up again.
      /// </summary>
      protected INavigationService NavigationService
      {
         get { return navigationService ?? (navigationService = GetService<INavigationService>("frameNavigationService")); }
      }
      private INavigationService navigationService;

      /// <summary>
      /// Cached after the first lookup, unlike the two dialog services below, which are looked up
      /// again on every access.
      /// </summary>
      protected IMessageBoxService MessageBoxService { get { return messageBoxService ?? (messageBoxService = GetService<IMessageBoxService>()); } }
      private IMessageBoxService messageBoxService;

      protected IDialogService DialogService { get { return GetService<IDialogService>("dialogService"); } }
      protected IDialogService DialogServiceResizable { get { return GetService<IDialogService>("dialogServiceResizable"); } }
      #endregion

      public ObservableCollection<ViewViewModelItem> Items { get; set; }

      #region Properties

      public ViewViewModelItem SelectedViewModel
      {
         get { return selectedViewModel; }
         set
         {
            // Navigation happens only when a different item is selected; assigning the current
            // item again does not re-navigate.
            if (selectedViewModel != value)
            {
               SetProperty(ref selectedViewModel, value, () => SelectedViewModel);
               NavigationService.Navigate(value.View, value.ViewModel, null, this);
            }
         }
      }
      private ViewViewModelItem selectedViewModel;

      /// <summary>
      /// The height alone decides which toggle button shows. Above 20 the panel counts as expanded
      /// (the hide button is visible); at 20 or below it counts as collapsed. Example: a splitter
      /// drag to 18 shows the show button, and a drag to 21 shows the hide button.
      /// </summary>
      public GridLength ActionHistoryHeight
      {
         get { return actionHistoryHeight; }
         set
         {
            SetProperty(ref actionHistoryHeight, value, "ActionHistoryHeight");

            if (value.Value > 20)
            {
               ShowActionHistoryVisibility = Visibility.Collapsed;
               HideActionHistoryVisibility = Visibility.Visible;
            }
            else
            {
               ShowActionHistoryVisibility = Visibility.Visible;
               HideActionHistoryVisibility = Visibility.Collapsed;
            }
         }
      }

      public Visibility HideActionHistoryVisibility
      {
         get { return hideActionHistoryVisibility; }
         set
         {
            SetProperty(ref hideActionHistoryVisibility, value, "HideActionHistoryVisibility");
         }
      }

      public Visibility ShowActionHistoryVisibility
      {
         get { return showActionHistoryVisibility; }
         set
         {
            SetProperty(ref showActionHistoryVisibility, value, "ShowActionHistoryVisibility");
         }
      }

      /// <summary>
      /// Computed once on first read and cached. If reading the file version fails, the value is
      /// "4.0.0" (see GetFileVersionOfAssembly).
      /// </summary>
      public virtual string Version
      {
         get
         {
            if (version == null)
            {
               version = GetFileVersionOfAssembly().ToString();
            }
            return version;
         }
      }

      /// <summary>
      /// Appends "*" while the project is dirty, e.g. "A" becomes "A*". It has no backing field, so
      /// the ProjectFileName setter and the dirty-changed message handler raise its change
      /// notification.
      /// </summary>
      public string ProjectNameAndStatus
      {
         get
         {
            if (mainWindowIsDirtyCollector.IsProjectDirty)
            {
               return ProjectFileName + "*";
            }

            return ProjectFileName;
         }
      }

      public string ProjectFileName
      {
         get { return projectFileName; }
         set
         {
            if (projectFileName != value)
            {
               SetProperty(ref projectFileName, value, () => ProjectFileName);
               RaisePropertyChanged(() => ProjectNameAndStatus);
               // SaveProject's enabled state depends on a loaded project, so the save command is
               // re-queried whenever the file name changes.
               RaiseCanExecuteChanged(() => SaveProject());
            }
         }
      }

      public string ProjectFilePath
      {
         get { return projectFilePath; }
         set
         {
            if (projectFilePath != value)
            {
               SetProperty(ref projectFilePath, value, () => ProjectFilePath);
            }
         }
      }

      public string CurrentUserName
      {
         get { return currentUserName; }
         set
         {
            SetProperty(ref currentUserName, value, "CurrentUserName");
         }
      }

      public string CurrentProjectName
      {
         get { return currentProjectName; }
         set
         {
            SetProperty(ref currentProjectName, value, "CurrentProjectName");
         }
      }

      public string CurrentProjectToolTip
      {
         get { return currentProjectToolTip; }
         set
         {
            SetProperty(ref currentProjectToolTip, value, "CurrentProjectToolTip");
         }
      }

      public string TotalDevices
      {
         get { return totalDevices; }
         set
         {
            SetProperty(ref totalDevices, value, "TotalDevices");
         }
      }

      public string OnlineDevices
      {
         get { return onlineDevices; }
         set
         {
            SetProperty(ref onlineDevices, value, "OnlineDevices");
         }
      }

      public string MaintenanceDevices
      {
         get { return maintenanceDevices; }
         set
         {
            SetProperty(ref maintenanceDevices, value, "MaintenanceDevices");
         }
      }

      public string FaultDevices
      {
         get { return faultDevices; }
         set
         {
            SetProperty(ref faultDevices, value, "FaultDevices");
         }
      }

      public string OfflineDevices
      {
         get { return offlineDevices; }
         set
         {
            SetProperty(ref offlineDevices, value, "OfflineDevices");
         }
      }

      public ICommand ChangeOwnPasswordDialog { get; private set; }

      public ICommand ClearActionHistoryCommand { get; private set; }
      #endregion

      #region Public functions
      /// <summary>
      /// Fills the status bar as soon as the window is shown; after that, the messenger handlers
      /// keep it current.
      /// </summary>
      public void OnViewLoaded()
      {
         UpdateRibbonStatusBar();
      }

      public void OnViewUnloaded()
      {
         // Dropping the cached service makes the next NavigationService access fetch it again.
         navigationService = null;
      }

      /// <summary>
      /// Returns true to keep the window open. With a dirty project: Cancel keeps it open, No
      /// closes without saving, and Yes saves and then closes. A clean project always closes.
      /// </summary>
      public bool OnViewClosing()
      {
         if (mainWindowIsDirtyCollector.IsProjectDirty)
         {
            string messageText = Strings.MessageBox_Save_Text;
            string messageTitle = Strings.MessageBox_Quit_Title;
            var result = MessageBoxService.ShowMessage(messageText, messageTitle, MessageButton.YesNoCancel,
                                                       MessageIcon.Question);

            if (result == MessageResult.Cancel)
            {
               return true;
            }
            if (result == MessageResult.No)
            {
               return false;
            }
            SaveProject();
         }
         return false;
      }

      /// <summary>
      /// Startup entry point. Exactly one non-empty argument is taken as a project file and opened
      /// directly, skipping the welcome command. Any other argument count, or an empty single
      /// argument, goes through the welcome command instead.
      /// </summary>
      public void WelcomeScreen(StartupEventArgs eventArgs)
      {
         if (eventArgs.Args.Length == 1 && !string.IsNullOrEmpty(eventArgs.Args[0]))
         {
            LoadProject(eventArgs.Args[0]);
            return;
         }
         // A false result from the welcome command leaves the window with no project and no login.
         if (!welcomeCommand.Execute())
         {
            return;
         }
         // The name and path are read back from the project service, not from the command, so they
         // reflect whatever project the command actually opened.
         ProjectFileName = Path.GetFileName(dbProjectService.GetOpenProjectFilePath());
         ProjectFilePath = dbProjectService.GetOpenProjectFilePath();
         ProjectLogin();
      }
      #endregion

      #region UI commands
      [Command]
      public void HideActionHistory()
      {
         // The setter already flips both visibilities at 20; the next two lines set the same
         // values again.
         ActionHistoryHeight = new GridLength(20);
         HideActionHistoryVisibility = Visibility.Collapsed;
         ShowActionHistoryVisibility = Visibility.Visible;
      }

      [Command]
      public void ShowActionHistory()
      {
         // 150 is above the threshold of 20, so the setter already shows the hide button before
         // the next two lines.
         ActionHistoryHeight = new GridLength(150);
         ShowActionHistoryVisibility = Visibility.Collapsed;
         HideActionHistoryVisibility = Visibility.Visible;
      }

      /// <summary>
      /// With a dirty project: Yes saves and then creates, No discards the changes and creates, and
      /// Cancel stops. A clean project goes straight to the create command.
      /// </summary>
      [Command]
      public void NewProject()
      {
         if (mainWindowIsDirtyCollector.IsProjectDirty)
         {
            string messageText = Strings.MessageBox_Save_Text;
            string messageTitle = Strings.MessageBox_NewProject_Title;
            var result = MessageBoxService.ShowMessage(messageText, messageTitle, MessageButton.YesNoCancel,
                                                       MessageIcon.Question);

            if (result == MessageResult.Yes)
            {
               SaveProject();
            }
            else if (result == MessageResult.Cancel)
            {
               return;
            }
         }
         if (!createProjectCommand.Execute())
         {
            return;
         }
         ProjectFileName = Path.GetFileName(dbProjectService.GetOpenProjectFilePath());
         ProjectFilePath = dbProjectService.GetOpenProjectFilePath();
         ProjectLogin();
      }

      [Command]
      public void OpenProject()
      {
         LoadProject();
      }

      /// <summary>
      /// A null file is passed to the open command as is (OpenProject passes null, and
      /// WelcomeScreen passes the command-line path). On success the name and path are refreshed
      /// and the automatic login runs.
      /// </summary>
      public void LoadProject(string file = null)
      {
         if (!openProjectCommand.Execute(file))
         {
            return;
         }
         ProjectFileName = Path.GetFileName(dbProjectService.GetOpenProjectFilePath());
         ProjectFilePath = dbProjectService.GetOpenProjectFilePath();
         ProjectLogin();
      }

      public bool CanOpenProject()
      {
         return true;
      }

      [Command]
      public void SaveProject()
      {
         saveProjectCommand.Execute();
      }

      /// <summary>
      /// POCO treats this as CanExecute for SaveProject; it is false until the project service
      /// reports a loaded project.
      /// </summary>
      public bool CanSaveProject()
      {
         return dbProjectService.IsProjectLoaded;
      }

      [Command]
      public void SaveAsProject()
      {
         saveAsProjectCommand.Execute();
      }

      public bool CanSaveAsProject()
      {
         return dbProjectService.IsProjectLoaded;
      }

      /// <summary>
      /// Uses the same Yes/No/Cancel save prompt as NewProject before the password change. Only
      /// Cancel skips the change.
      /// </summary>
      [Command]
      public void ChangeProjectPassword()
      {
         if (mainWindowIsDirtyCollector.IsProjectDirty)
         {
            string messageText = Strings.MessageBox_Save_Text;
            string messageTitle = Strings.MessageBox_ChangeProjectPassword_Title;
            var result = MessageBoxService.ShowMessage(messageText, messageTitle, MessageButton.YesNoCancel,
                                                       MessageIcon.Question);

            if (result == MessageResult.Yes)
            {
               SaveProject();
            }
            else if (result == MessageResult.Cancel)
            {
               return;
            }
         }

         changeProjectPasswordCommand.Execute();
      }

      public bool CanChangeProjectPassword()
      {
         // Needs both a loaded project and the ChangeProjectPassword privilege.
         return dbProjectService.IsProjectLoaded && privilegeService.HasPrivilege(Privilege.ChangeProjectPassword);
      }

      [Command]
      public void ExportData()
      {
         exportDataCommand.Execute();
      }

      public bool CanExportData()
      {
         // Needs both a loaded project and the ExportDataToCsvFile privilege.
         return dbProjectService.IsProjectLoaded && privilegeService.HasPrivilege(Privilege.ExportDataToCsvFile);
      }

      [Command]
      public void ChangeUser()
      {
         changeUserCommand.Execute();
      }

      public bool CanChangeUser()
      {
         return dbProjectService.IsProjectLoaded;
      }

      [Command]
      public void ChangeOwnPassword()
      {
         changeOwnPasswordCommand.Execute();
      }

      public bool CanChangeOwnPassword()
      {
         return dbProjectService.IsProjectLoaded;
      }

      [Command]
      public void EditUsers()
      {
         // A new helper is built on each call and uses the resizable dialog service.
         new EditUsersHelper(messenger, MessageBoxService, privilegeService, DialogServiceResizable)
            .ShowDialogAndUpdateUsers();
      }

      public bool CanEditUsers()
      {
         // Unlike the project commands, this is gated by privilege only and does not check for a
         // loaded project.
         return privilegeService.HasPrivilege(Privilege.EditUsers);
      }

      [Command]
      public void LicenseManager()
      {
         // The null-conditional call turns the command into a no-op if the container returned no
         // instance.
         licenseManagerCommand?.Execute();
      }

      public bool CanLicenseManager()
      {
         return privilegeService.HasPrivilege(Privilege.LicensePage);
      }

      [Command]
      public void CredentialWizard()
      {
         credentialWizardCommand?.Execute();
      }

      public bool CanCredentialWizard()
      {
         return privilegeService.HasPrivilege(Privilege.CredentialsWizard);
      }
      #endregion

      #region Private functions
      /// <summary>
      /// Tries to log in as the first user flagged IsAdminUser with an empty password. Any
      /// exception from the lookup or the login sends the user to the change-user command. Success
      /// shows the no-admin-password warning. If no admin user exists, the method only logs and
      /// returns, with no login, no change-user dialog and no warning.
      /// </summary>
      private void ProjectLogin()
      {
         bool existsError = false;
         try
         {
            // The db context lives only for the lookup and the login and is disposed at the end of
            // the using block.
            using (var db = IoC.Instance.Get<IDbProvider>().GetDb())
            {
               var dbAdmin = db.Users.FirstOrDefault(x => x.IsAdminUser);

               if (dbAdmin == null)
               {
                  Log.Error(this, "Admin User is null");
                  return;
               }
               // An admin account with a non-empty password makes this throw
               // UserInvalidPasswordException, which the first catch turns into a manual login.
               privilegeService.LoginUser(dbAdmin.Id, string.Empty);
            }
         }
         catch (UserInvalidPasswordException ex)
         {
            Log.Debug(this, "Automatic login not possible. Admin password is not empty.", ex);
            existsError = true;
         }
         catch (DbInvalidConnectionStringException ex)
         {
            Log.Error(this, "Could not get data. Database not initialized.", ex);
            existsError = true;
         }
         catch (Exception ex)
         {
            Log.Error(this, "Could not access the db.", ex);
            existsError = true;
         }

         // Every caught failure ends here, so a manual login replaces the automatic one whatever
         // the cause.
         if (existsError)
         {
            changeUserCommand.Execute();
            return;
         }

         // Reached only after a successful login with an empty password, so the warning always
         // refers to an admin account that really has no password.
         WarnUserAdministratorAccountHasNoPasswordSet();
      }

      private void ClearActionHistoryCommandExecute()
      {
         actionService.ClearFinishedTasks();
      }

      #endregion

      #region Message events
      private void OnIsProjectDirtyChangedMessage(IsProjectDirtyChangedMessage changedMessage)
      {
         Log.Debug(this, "OnIsProjectDirtyChangedMessage");

         // The notification is queued on the dispatcher instead of being raised inline, so it runs
         // later on that dispatcher's thread whichever thread sent the message. If no dispatcher
         // was resolved, nothing is raised.
         dispatcherService?.BeginInvoke(
                           () =>
                                 {
                                    RaisePropertyChanged(() => ProjectNameAndStatus);
                                 });
      }

      /// <summary>
      /// Refreshes the name and path from the project service, then the status bar.
      /// </summary>
      private void OnProjectLoaded(ProjectedLoadedMessage message)
      {
         ProjectFileName = Path.GetFileName(dbProjectService.GetOpenProjectFilePath());
         ProjectFilePath = dbProjectService.GetOpenProjectFilePath();
         UpdateRibbonStatusBar();
         RaisePropertyChanged();
      }

      private void OnDbUserChanged(DbUserChangedMessage message)
      {
         UpdateRibbonStatusBar();
      }

      private void OnCurrentUserChanged(CurrentUserChangedMessage obj)
      {
         UpdateRibbonStatusBar();
      }

      private void OnDeviceChanged(DbDeviceChangedMessage obj)
      {
         UpdateRibbonStatusBar();
      }

      /// <summary>
      /// ProjectNameAndStatus is raised explicitly because the file name may be unchanged, in which
      /// case the ProjectFileName setter raises nothing.
      /// </summary>
      private void OnDbProjectChanged(DbProjectChangedMessage obj)
      {
         ProjectFileName = Path.GetFileName(dbProjectService.GetOpenProjectFilePath());
         ProjectFilePath = dbProjectService.GetOpenProjectFilePath();
         UpdateRibbonStatusBar();
         RaisePropertyChanged(() => ProjectNameAndStatus);
      }

      /// <summary>
      /// Rebuilds every status-bar string. Project and user fall back to "-" when empty. Device
      /// counts come from a fresh read of the Devices table. If that read throws, the counts stay
      /// 0; with a project open they then show as "0", without one as "-".
      /// </summary>
      protected void UpdateRibbonStatusBar()
      {
         // Deep copies of the current name and path are taken before they are used below.
         string projectName = DataContractCopier.GetDeepCopy(ProjectFileName);
         string projectPath = DataContractCopier.GetDeepCopy(ProjectFilePath);
         string userName = privilegeService.CurrentUserName;

         if (string.IsNullOrEmpty(projectName))
         {
            CurrentProjectName = "-";
            CurrentProjectToolTip = "-";
         }
         else
         {
            CurrentProjectName = projectName;
            CurrentProjectToolTip = "Current Project: " + projectPath;
         }

         CurrentUserName = string.IsNullOrEmpty(userName) ? "-" : userName;

         int countTotal = 0;
         int countOnline = 0;
         int countMaintenance = 0;
         int countFault = 0;
         int countOffline = 0;

         try
         {
            // ToList runs the query inside the using block, before the context is disposed; all
            // counting below happens in memory on the loaded list.
            List<DeviceModel> devices = new List<DeviceModel>();
            using (var db = dbProvider.GetDb())
            {
               devices = db.Devices.ToList();
            }

            countTotal = devices.Count();
            countOnline = devices.Count(x => x.Status == ConnectionStatus.Online);
            // UpdateRunning counts as maintenance. Faulty and ConnectionRefused count as fault. Any other
            // status adds to the total only, so the four buckets need not add up to it. Example: 2
            // Online, 1 UpdateRunning, 1 Offline and 1 Unknown give Total 5, Online 2, Maintenance
            // 1, Fault 0, Offline 1.
            countMaintenance =
               devices.Count(x => x.Status == ConnectionStatus.UpdateRunning);
            countFault = devices.Count(
                                       x => x.Status == ConnectionStatus.Faulty
                                            || x.Status == ConnectionStatus.ConnectionRefused);
            countOffline = devices.Count(x => x.Status == ConnectionStatus.Offline);
         }
         catch (Exception ex)
         {

            Log.Error(this, "Could not get devices count.", ex);
         }

         // No project name means dashes for every count, even when the database read returned
         // devices.
         if (string.IsNullOrEmpty(projectName))
         {
            TotalDevices = "-";
            OnlineDevices = "-";
            MaintenanceDevices = "-";
            FaultDevices = "-";
            OfflineDevices = "-";
         }
         else
         {
            // Example: a project "A" with 3 online devices and 1 faulty one shows Total 4, Online
            // 3, Fault 1, and 0 for Maintenance and Offline.
            TotalDevices = countTotal.ToString();
            OnlineDevices = countOnline.ToString();
            MaintenanceDevices = countMaintenance.ToString();
            FaultDevices = countFault.ToString();
            OfflineDevices = countOffline.ToString();
         }
         RaisePropertyChanged();
      }

      #endregion
      /// <summary>
      /// Six message types are registered with this instance as recipient. Five of them end in
      /// UpdateRibbonStatusBar; the dirty-changed message only re-raises ProjectNameAndStatus.
      /// </summary>
      protected void RegisterMessages()
      {
         messenger.Register<IsProjectDirtyChangedMessage>(this, OnIsProjectDirtyChangedMessage);
         messenger.Register<ProjectedLoadedMessage>(this, OnProjectLoaded);
         messenger.Register<CurrentUserChangedMessage>(this, OnCurrentUserChanged);
         messenger.Register<DbUserChangedMessage>(this, OnDbUserChanged);
         messenger.Register<DbDeviceChangedMessage>(this, OnDeviceChanged);
         messenger.Register<DbProjectChangedMessage>(this, OnDbProjectChanged);
      }

      /// <summary>
      /// Shows a single OK warning box and does not wait for or act on any choice.
      /// </summary>
      private void WarnUserAdministratorAccountHasNoPasswordSet()
      {
         string messageTitle = Strings.MainWindowViewModel_NoAdminPasswordTitle;
         string messageText = Strings.MainWindowViewModel_NoAdminPasswordMessage;
         MessageBoxService.ShowMessage(messageText,
                                       messageTitle,
                                       MessageButton.OK,
                                       MessageIcon.Warning);
      }

      /// <summary>
      /// Any exception from reading the file version is logged and replaced by 4.0.0, so Version
      /// never throws for this reason.
      /// </summary>
      private Version GetFileVersionOfAssembly()
      {
         try
         {
            return VersionHelper.GetFileVersion();
         }
         catch (Exception ex)
         {
            Log.Error(this, "Could not parse File Version from Assembly.", ex);
         }
         return new Version(4, 0, 0);
      }
   }
}
