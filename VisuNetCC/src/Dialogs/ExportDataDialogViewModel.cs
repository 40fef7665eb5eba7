/*
 * View model for the export dialog, created through ViewModelSource so that the DevExpress POCO
 * proxy is built. When the view loads, it resolves its three services from the IoC container,
 * fills the project and date header texts and loads one export model per device into Devices. The
 * service fields stay null until that load command runs, so the private helpers must only be
 * called after it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Models.ProjectExport;

namespace VisuNetCC.Dialogs;

[POCOViewModel]
public class ExportDataDialogViewModel : ViewModelBase
{
    private IDbProvider dbProvider;
    private IExportModelFactory exportModelFactory;
    private IDbProjectService dbProjectService;

    public static ExportDataDialogViewModel Create()
    {
        return ViewModelSource<ExportDataDialogViewModel>.Create();
    }

    #region Properties

    public ObservableCollection<ExportDeviceModel> Devices { get; set; } = new();

    #endregion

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

    private string GetProjectName()
    {
        var filePath = dbProjectService.GetOpenProjectFilePath() ?? "Unknown Project Path";
        return $"Project: {filePath}";
    }

    private string GetCurrentDate()
    {
        return $"Date: {DateTime.Now:MM/dd/yyyy hh:mm tt}";
    }

    private async Task PopulateListAsync()
    {
        // The list is cleared first so that loading again replaces it instead of appending
        // duplicates.
        Devices.Clear();
        List<int> deviceIds;

        using (var db = dbProvider.GetDb())
        {
            // Only the ids are read, and the context is disposed before any model is built;
            // devices are then added one at a time, in the order the query returns them.
            deviceIds = await db.Devices.Select(x => x.Id).ToListAsync();
        }

        foreach (var deviceId in deviceIds)
            Devices.Add(await exportModelFactory.CreateExportDeviceModelAsync(deviceId));
    }
}
