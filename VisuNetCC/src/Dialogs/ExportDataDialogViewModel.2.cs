/*
 * Loads the data for a project export dialog once its view has loaded. The services are resolved
 * from the container, header texts for the project path and the current time are built, and then
 * one export model per device in the database fills Devices. The services are fetched in
 * OnViewLoaded rather than in the constructor, so the helper methods depend on that command having
 * run first.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models.ProjectExport;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;

namespace VisuNetCC.Dialogs
{
  [POCOViewModel]
  public class ExportDataDialogViewModel : ViewModelBase
  {   
    public ObservableCollection<ExportDeviceModel> Devices { get; set; } = new ObservableCollection<ExportDeviceModel>();
    IDbProvider dbProvider;
    IExportModelFactory exportModelFactory;
    IDbProjectService dbProjectService;
    public static ExportDataDialogViewModel Create()
    {
      return ViewModelSource.Create(() => new ExportDataDialogViewModel());
    }

    public ExportDataDialogViewModel() { }

    [AsyncCommand]
    public async Task OnViewLoaded()
    {
      dbProvider = IoC.Instance.Get<IDbProvider>();
      exportModelFactory = IoC.Instance.Get<IExportModelFactory>();
      dbProjectService = IoC.Instance.Get<IDbProjectService>();
      ProjectName = GetProjectName();
      CurrentDate = GetCurrentDate();

      await PopulateListAsync();
    }

    public string ProjectName { get; set; }
    public string CurrentDate { get; set; }

    string GetProjectName()
    {
      // When there is no open project path, a fixed placeholder text is shown instead.
      var filePath = dbProjectService.GetOpenProjectFilePath() ?? "Unknown Project Path";
      return $"Project: {filePath}";
    }

    string GetCurrentDate()
    {
      // Uses local time on a 12-hour clock with an AM/PM designator.
      return $"Date: {System.DateTime.Now:MM/dd/yyyy hh:mm tt}";
    }

    async Task PopulateListAsync()
    {
      Devices.Clear();

      var allDeviceIds = new System.Collections.Generic.List<int>();
      // Only the ids are read while the context is alive; it is disposed before the factory builds
      // the models, each through its own async call.
      using (var db = dbProvider.GetDb())
      {
        allDeviceIds = await db.Devices.Select(x => x.Id).ToListAsync();
      }

      // Models are created one at a time and added in the order the query returned the ids.
      // Devices is cleared at the start, so a repeated load does not duplicate entries.
      foreach (var id in allDeviceIds)
        Devices.Add(await exportModelFactory.CreateExportDeviceModelAsync(id));
    }
  }
}
