/*
 * Backs a dialog that picks a path for a new project file and collects a password entered twice.
 * ProjectFileInfo starts as a free default path in the user's Personal folder. Browse replaces it
 * with the save dialog's choice, or clears it on cancel. HasError and HasPasswordNotMatchError are
 * recomputed from the path and both passwords; their setters and Browse raise change notifications
 * for them. OnViewLoaded must run before Browse, since Browse uses the dialog service it fetches.
 */
namespace VisuNetCC.Dialogs
{
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.Diagnostics;
  using System.IO;
  using DevExpress.Mvvm;
  using DevExpress.Mvvm.DataAnnotations;
  using DevExpress.Mvvm.POCO;
  using VisuNetCC.Infrastructure;
  using VisuNetCC.Infrastructure.Exceptions;
  using VisuNetCC.Resources;


  [POCOViewModel]
  public class CreateProjectViewModel : ViewModelBase
  {


    #region Fields

    /// <summary>
    /// Backing fields for the password properties; their setters compare against these to skip
    /// redundant notifications.
    /// </summary>
    private string  newPassword1;
    private string  newPassword2;

    /// <summary>
    /// Stays null until OnViewLoaded runs, so Browse called earlier would fail on the first
    /// property assignment.
    /// </summary>
    private ISaveFileDialogService saveFileDialogService = null;

    #endregion


    #region Copnstructor

    /// <summary>
    /// Factory method
    /// </summary>
    /// <returns></returns>
    public static CreateProjectViewModel Create()
    {
      // ViewModelSource builds a runtime subclass that adds change notification for the virtual
      // properties and generates commands such as BrowseCommand from the [Command] methods, so
      // instances should come from here rather than the constructor.
      return ViewModelSource<CreateProjectViewModel>.Create();
    }

    public CreateProjectViewModel()
    {
      this.SetDefaultProjectPath();
    }

    #endregion Copnstructor


    #region Commands

    #region ViewLoadedCommand

    /// <summary>
    /// <see cref="ViewLoadedCommand"/>
    /// </summary>
    [Command]
    public void OnViewLoaded()
    {
      // Services registered on the view can only be resolved once the view is attached, which is
      // why the lookup happens here rather than in the constructor.
      this.saveFileDialogService = this.GetService<ISaveFileDialogService>();
    }

    #endregion

    #region ViewUnloadedCommand

    /// <summary>
    /// <see cref="ViewUnloadedCommand"/>
    /// </summary>
    [Command]
    public void OnViewUnloaded()
    {
    }

    #endregion

    #region BrowseCommand

    /// <summary>
    /// Browse Command.
    /// </summary>
    /// <remarks>
    /// <see cref="BrowseCommand"/>
    /// </remarks>
    [Command]
    public void Browse()
    {
      this.saveFileDialogService.Filter       = "VisuNet CC 6 Project (.pfcc6)|*.pfcc6";
      this.saveFileDialogService.FilterIndex  = 1;
      this.saveFileDialogService.Title        = "Create Project";
      this.saveFileDialogService.DefaultExt   = "pfcc6";
      this.saveFileDialogService.DefaultFileName = "New Project";
      // Seeds the dialog with the current path, so on first use it opens in the Personal folder
      // suggesting the constructor's default name, e.g. "New Project(0).pfcc6".
      if (this.ProjectFileInfo != null)
      {
        this.saveFileDialogService.InitialDirectory = this.ProjectFileInfo.DirectoryName;
        this.saveFileDialogService.DefaultFileName  = this.ProjectFileInfo.Name;
      }

      // Show the Dialog.
      if (this.saveFileDialogService.ShowDialog())
      {
        FileInfo lFileInfo = new FileInfo(this.saveFileDialogService.File.GetFullName());
        if ((lFileInfo == null) || (lFileInfo.FullName == null) || string.IsNullOrEmpty(lFileInfo?.FullName))
        {
          // The path is cleared and the displayed name refreshed before the exception leaves the
          // command.
          this.ProjectFileInfo = null;
          this.RaisePropertiesChanged(nameof(this.ProjectFileInternal));
          throw new CreateProjectCommandCouldNotGetFileException("Cannot get the file name of the Dialog. File is null");
        }
        this.ProjectFileInfo = lFileInfo;
      }
      else
      {
        // Cancelling clears the path, which makes HasError true until a file is chosen again.
        Log.Debug(this, "Do not create Project.");
        this.ProjectFileInfo = null;
      }

      // ProjectFileInternal and HasError are derived from ProjectFileInfo and get no automatic notification.
      this.RaisePropertiesChanged(nameof(this.ProjectFileInternal), nameof(this.HasError));
    }
    /// <summary>
    /// <see cref="BrowseCommand"/>
    /// </summary>
    public bool CanBrowse()
    {
      return true;
    }

    #endregion BrowseCommand

    #endregion Commands



    #region Properties

    #region ProjectFileFull

    /// <summary>
    /// <see cref="ProjectFileInternal"/>
    /// </summary>
    public virtual string ProjectFileInternal
    {
      get
      {
        // Returns an empty string instead of null when no file is selected, so a bound text field
        // shows nothing.
        return this.ProjectFileInfo?.FullName ?? string.Empty;
      }
    }

    #endregion ProjectFileFull

    #region ProjectFile

    /// <summary>
    /// <see cref="ProjectFileInfo"/>
    /// </summary>
    public virtual FileInfo ProjectFileInfo { get; set; }

    #endregion ProjectFile

    #region NewPassword1

    /// <summary>
    /// <see cref="NewPassword1"/>
    /// </summary>
    public virtual string NewPassword1
    {
      get
      {
        return this.newPassword1;
      }
      set
      {
        if (this.newPassword1 != value)
        {
          // SetProperty notifies only NewPassword1; the extra call refreshes the two properties
          // that read it.
          this.SetProperty(ref this.newPassword1, value, nameof(this.NewPassword1));
          this.RaisePropertiesChanged(nameof(this.HasError), nameof(this.HasPasswordNotMatchError));
        }
      }
    }

    #endregion NewPassword1

    #region NewPassword1IsChanged

    /// <summary>
    /// <see cref="NewPassword1IsChanged"/>
    /// </summary>
    public virtual bool NewPassword1IsChanged { get; set; }

    #endregion

    #region NewPassword2

    /// <summary>
    /// <see cref="NewPassword2"/>
    /// </summary>
    public virtual string NewPassword2
    {
      get
      {
        return this.newPassword2;
      }
      set
      {
        if (this.newPassword2 != value)
        {
          this.SetProperty(ref this.newPassword2, value, nameof(this.NewPassword2));
          this.RaisePropertiesChanged(nameof(this.HasError), nameof(this.HasPasswordNotMatchError));
        }
      }
    }

    #endregion NewPassword2

    #region HasPasswordNotMatchError

    /// <summary>
    /// <see cref="HasPasswordNotMatchError"/>
    /// </summary>
    public virtual bool HasPasswordNotMatchError
    {
      get
      {
        // A mismatch is reported only once both fields hold non-blank text, so a half-filled form
        // shows no mismatch message. HasError still covers blank fields.
        if (string.IsNullOrWhiteSpace(this.NewPassword1) || string.IsNullOrWhiteSpace(this.NewPassword2))
        {
          return false;
        }
        // The comparison is ordinal and case-sensitive, so "abc" and "ABC" count as a mismatch.
        if (! string.Equals(this.NewPassword1, this.NewPassword2))
        {
          return true;
        }
        return false;
      }
    }

    #endregion HasPasswordNotMatchError

    #region NewPassword2IsChanged

    /// <summary>
    /// <see cref="NewPassword2IsChanged"/>
    /// </summary>
    public virtual bool NewPassword2IsChanged { get; set; }

    #endregion

    #region HasError

    /// <summary>
    /// <see cref="HasError"/>
    /// </summary>
    public virtual bool HasError
    {
      get
      {
        // Any missing piece is an error: no file, or a blank password. For example, "abc" and an
        // empty second field gives true here, while HasPasswordNotMatchError stays false.
        if ((this.ProjectFileInfo == null) ||
            (string.IsNullOrWhiteSpace(this.NewPassword1)) ||
            (string.IsNullOrWhiteSpace(this.NewPassword2)))
        {
          return true;
        }
        // Both passwords are filled here, so "abc" against "abd" makes both this and
        // HasPasswordNotMatchError true.
        if (!string.Equals(this.NewPassword1, this.NewPassword2))
        {
          return true;
        }
        return false;
      }
    }

    #endregion HasError

    #endregion Properties


    #region Methods

    private void SetDefaultProjectPath()
    {
      try
      {
        string lPath = null;

        // Probes up to 100 numbered names, starting with "New Project(0).pfcc6". If (0) exists it
        // tries (1), and so on, taking the first free one.
        for (int i = 0;i < 100;i++)
        {
          string lCandidate = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), $"New Project({i}).pfcc6" );
          if (! System.IO.File.Exists(lCandidate))
          {
            lPath = lCandidate;
            break;
          }
        }
        
        // When all 100 names exist, ProjectFileInfo keeps its prior value, null at construction,
        // so HasError is true until the user browses.
        if (lPath != null)
        {
          this.ProjectFileInfo = new System.IO.FileInfo(lPath);
        }
      }

      catch (Exception ex)
      {
        // Any failure, such as resolving the folder path, is only logged; the view model is still
        // created without a default path.
        Log.Error(this, $"Could not set the default Project Path.", ex);
      }

    }

    #endregion Methods



  }

}
