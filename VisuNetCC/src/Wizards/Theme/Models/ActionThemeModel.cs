/*
 * Defines the per-device steps that apply a wallpaper and logo theme. The two images are set on
 * the model after it is built. The same two values are passed to the transfer steps and to the
 * config upload step. Steps run in order: pre-check, enter maintenance mode, transfer wallpaper,
 * transfer logo, download, upload theme config, and leave maintenance mode.
 */
using System.Collections.Generic;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Steps;
using VisuNetCC.Wizards.General.Steps.WallpaperLogo;
using VisuNetCC.Wizards.General.Tasks;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Wizards.Theme.Models
{
    public class ActionThemeModel : ActionModelBase
    {
        // Properties
        public IImageItem SelectedWallpaper { get; set; }

        /// <summary>
        /// Like SelectedWallpaper, this is read only when the steps are created, so it must be set
        /// before AddActionSteps runs.
        /// </summary>
        public IImageItem SelectedLogo { get; set; }

        // CTOR
        public ActionThemeModel(List<int> deviceIds, string actionType) : base(deviceIds, actionType)
        {
        }

        // Functions
        public override void AddActionSteps(IActionTask task, int deviceId)
        {
            task.Steps.Add(new PreCheckStep(true, true, true, true));
            task.Steps.Add(new EnterMaintenanceModeActionStep(ForceMaintenanceMode));
            task.Steps.Add(new TransferWallpaperFileStep(SelectedWallpaper));
            task.Steps.Add(new TransferLogoFileStep(SelectedLogo));
            // The download and the config upload come after both file transfers, and maintenance
            // mode is left only as the last step.
            task.Steps.Add(new DownloadStep());
            task.Steps.Add(new UploadThemeConfigStep(SelectedWallpaper, SelectedLogo));
            task.Steps.Add(new LeaveMaintenanceModeActionStep());
        }
    }
}
