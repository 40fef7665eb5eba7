/*
 * Lets the user pick a firmware update file and hands it to the wizard's
 * ActionFirmwareUpdateModel. OnLoaded copies any path already stored on the model into
 * FirmwareUpdatePath, and the file dialog can replace it. OnInternalNext wraps the path in a
 * FileInfoWrapper and stores it back on the model. Going forward is allowed only while the path is
 * non-empty.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.UI;
using System;
using System.ComponentModel;
using System.IO;
using VisuNetCC.Wizards.FirmwareUpdate.Models;
using VisuNetCC.Wizards.General.Pages;

namespace VisuNetCC.Wizards.FirmwareUpdate.Pages
{
    public class SelectFirmwareFilePageViewModel : PageViewModelBase, ISupportWizardNextCommand
    {
        private string firmwareUpdatePath;
        private ActionFirmwareUpdateModel model;

        public string FirmwareUpdatePath
        {
            get => firmwareUpdatePath;
            set
            {
                // Raising CanGoForward here keeps the Next state in step with every path change,
                // including the one made in OnLoaded.
                SetProperty(ref firmwareUpdatePath, value, () => FirmwareUpdatePath);
                RaisePropertyChanged(nameof(CanGoForward));
            }
        }

        private IOpenFileDialogService FileDialogService => GetService<IOpenFileDialogService>();

        [Command]
        public void OpenFileDialog()
        {
            FileDialogService.Filter = "RM Shell Update Files (*.pf4.rmi; *.pf5.rmi; *.pfshell6)|*.pf4.rmi; *.pf5.rmi; *.pfshell6";

            // ShowDialog returns true only when the user confirmed a file; on cancel the previous
            // path stays unchanged.
            if (FileDialogService.ShowDialog())
            {
                FirmwareUpdatePath = FileDialogService.File.GetFullName();
            }
        }

        public SelectFirmwareFilePageViewModel()
        {
            ShowBackButton = false;
            ShowNextButton = true;
            ShowCancelButton = true;
        }

        public override void OnLoaded()
        {
            // Guarded because at design time there is no wizard Parent or action model to read.
            if (IsInDesignMode) return;
            model = (ActionFirmwareUpdateModel)Parent.ActionModel;
            FirmwareUpdatePath = model.FirmwareUpdateFilePath?.GetFullName();
        }

        public override void OnInternalNext(object sender, EventArgs eventArgs)
        {
            ((ActionFirmwareUpdateModel)Parent.ActionModel).FirmwareUpdateFilePath = new FileInfoWrapper(new FileInfo(FirmwareUpdatePath));
        }

        public bool CanGoForward => !string.IsNullOrEmpty(FirmwareUpdatePath);

        public void OnGoForward(CancelEventArgs e)
        {

        }
    }
}
