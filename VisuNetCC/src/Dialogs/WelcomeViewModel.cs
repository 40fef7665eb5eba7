using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Diagnostics.CodeAnalysis;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Dialogs
{
    /// <summary>
    /// WelcomeViewModel that contains commands and properties used by the WelcomeDialog.
    /// </summary>
    [POCOViewModel]
    public class WelcomeViewModel : ViewModelBase
    {
        /// <summary>
        /// The last project service.
        /// </summary>
        private readonly ILastProjectService lastProjectService;

        /// <summary>
        /// Creates a WelcomeViewModel.
        /// </summary>
        /// <returns>Returns a new WelcomeViewModel used in the binding process.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "This method is called from XAML")]
        public static WelcomeViewModel Create() => ViewModelSource.Create(() => new WelcomeViewModel());

        /// <summary>
        /// Gets the path of the recent project since it needs to be trimmed manually for the notification.
        /// Sets the path of the recently opened project.
        /// </summary>
        public virtual string RecentProjectPath { get; set; } = string.Empty;

        /// <summary>
        /// Gets and sets the tool tip text for the recent project due to a bug with the notifications tool tip.
        /// </summary>
        public virtual string RecentProjectToolTip { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeViewModel"/> class.
        /// </summary>
        public WelcomeViewModel()
        {
            // The service is looked up from the container rather than passed in, because Create
            // builds this instance through ViewModelSource with the parameterless constructor.
            this.lastProjectService = IoC.Instance.Get<ILastProjectService>();

            // Whatever the service returns is used twice below: once in full and once trimmed.
            var resultLastProject = this.lastProjectService.GetLastProject();

            // The untrimmed path goes into the tool tip so the user can still read all of it after
            // trimming.
            this.RecentProjectToolTip = resultLastProject;
            // Trimmed to 24 for display. CanOpenRecentProject tests this trimmed value, not the
            // tool tip, so the recent-project button is disabled while it is null or empty.
            this.RecentProjectPath = PathHelper.TrimPath(resultLastProject, 24);
        }

        /// <summary>
        /// OnViewLoaded method.
        /// </summary>
        [Command]
        public void OnViewLoaded()
        {
            // Do nothing.
        }

        /// <summary>
        /// OnViewUnloaded method.
        /// </summary>
        [Command]
        public void OnViewUnloaded()
        {
            // Do nothing.
        }

        /// <summary>
        /// Creates and opens a new project.
        /// </summary>
        [Command]
        public void CreateProject()
        {
            // The dialog only records the choice and closes; the caller reads the HasPressed flags
            // afterwards and does the actual work. The flag is set before closing so it is already
            // true when the window goes away.
            this.HasPressedCreateProject = true;
            this.CloseWindow();
        }

        /// <summary>
        /// Determines if the command is able to execute.
        /// </summary>
        /// <returns>Returns true if the CreateProject command is able to execute; false otherwise.</returns>
        public bool CanCreateProject() => true;

        /// <summary>
        /// Opens a project contained in a selected file dialog.
        /// </summary>
        [Command]
        public void OpenProject()
        {
            // Same pattern as CreateProject: record the choice, then close.
            this.HasPressedOpenProject = true;
            this.CloseWindow();
        }

        /// <summary>
        /// Determines if the command is able to execute.
        /// </summary>
        /// <returns>Returns true if the OpenProject command is able to execute; false otherwise.</returns>
        public bool CanOpenProject() => true;

        /// <summary>
        /// Opens a recently opened project.
        /// </summary>
        [Command]
        public void OpenRecentProject()
        {
            // Same pattern as CreateProject; this command can only run while RecentProjectPath is
            // non-empty.
            this.HasPressedOpenRecentProject = true;
            this.CloseWindow();
        }

        /// <summary>
        /// Determines if the command is able to execute.
        /// </summary>
        /// <returns>Returns true if the OpenRecentProject command is able to execute; false otherwise.</returns>
        public bool CanOpenRecentProject() => !string.IsNullOrEmpty(this.RecentProjectPath);

        /// <summary>
        /// Gets a value indicating whether the create project button has been pressed.
        /// </summary>
        public bool HasPressedCreateProject { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the open project button has been pressed.
        /// </summary>
        public bool HasPressedOpenProject { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the open recent project button has been pressed.
        /// </summary>
        public bool HasPressedOpenRecentProject { get; private set; }

        /// <summary>
        /// Closes the window.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Nothing to document here.")]
        public void CloseWindow()
        {
            // If no ICurrentWindowService is attached to the view, nothing happens: the flag is
            // set but the window stays open.
            this.GetService<ICurrentWindowService>()?.Close();
        }
    }
}
