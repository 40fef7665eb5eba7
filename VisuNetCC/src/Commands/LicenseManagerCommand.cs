/*
 * Shows the license manager dialog with OK and Cancel buttons. If the view model's SaveChanges
 * flag is set, it then writes the license list back to the database through the license service.
 * Saving compares the list with the database: licenses missing from the list are removed, items
 * with LicenseId <= 0 are added and optionally assigned to a device, and items with a positive id
 * get their device assignment updated. The OK/Cancel result is only logged; whether anything is
 * saved depends solely on SaveChanges.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Properties;
using Microsoft.EntityFrameworkCore;

namespace VisuNetCC.Commands
{
    public class LicenseManagerCommand
    {
        private readonly IDialogService dialogService;
        private readonly IMessageBoxService messageBoxService;
        private readonly ILicenseService licenseService;
        private readonly IDbProvider dbProvider;

        public LicenseManagerCommand(IDialogService dialogService, IMessageBoxService messageBoxService, 
            ILicenseService licenseService, IDbProvider dbProvider)
        {
            this.dialogService = dialogService;
            this.messageBoxService = messageBoxService; 
            this.licenseService = licenseService;
            this.dbProvider = dbProvider;
        }

        public void Execute()
        {
            LicenseManagerViewModel viewModel = GetViewModel();
            UICommand okUiCommand = new UICommand
            {
                Caption = Strings.DialogButton_Okay,
                IsDefault = true,
                IsCancel = false,
                Command = new DelegateCommand<CancelEventArgs>(cancelArgs => { viewModel.PressedDialogButton = MessageBoxResult.OK; }),
                Id = MessageBoxResult.OK,
                Tag = MessageBoxResult.OK
            };
            UICommand cancelUiCommand = new UICommand
            {
                Caption = Strings.DialogButton_Cancel,
                IsDefault = true,
                IsCancel = true,
                Command = new DelegateCommand<CancelEventArgs>(cancelArgs => { viewModel.PressedDialogButton = MessageBoxResult.Cancel; }),
                Id = MessageBoxResult.Cancel,
                Tag = MessageBoxResult.Cancel,
            };

            UICommand dialogResult = dialogService.ShowDialog(
                dialogCommands: new[] { okUiCommand, cancelUiCommand },
                title: Strings.LicenseManagerCommand_Execute_Title,
                viewName: nameof(LicenseManagerDialog),
                parameter: viewModel);
            // The tag is only used for logging; it does not decide whether changes are saved.
            if (dialogResult?.Tag is MessageBoxResult messageBoxResult)
            {
                if (messageBoxResult != MessageBoxResult.OK)
                {
                    Log.Debug(this, "License Manager Canceled!");
                }
                else
                {
                    Log.Debug(this, "License Manager exited with ok!");
                }
            }
            else
            {
                Log.Debug(this, "Unexpected Dialog result.");
            }

            if (viewModel.SaveChanges)
            {
                this.SaveChangesToDb(viewModel);
            }
        }

        public virtual LicenseManagerViewModel GetViewModel()
        {
            return LicenseManagerViewModel.Create();
        }

        private void SaveChangesToDb(LicenseManagerViewModel vm)
        {

            // Add the new licenses to the database and assign them to devices, if they are selected.
            List<DataTypes.LicenseItems.LicenseManagerItem> newItems =
                vm.Licenses.Where(x => x.LicenseId <= 0).ToList();
            // A positive LicenseId marks a license already stored in the database; zero or
            // negative marks one added in the dialog.
            List<DataTypes.LicenseItems.LicenseManagerItem> existingItems =
                vm.Licenses.Where(x => x.LicenseId > 0).ToList();

            
            // The id snapshot is taken before any license is added, so licenses added below are
            // never considered for removal.
            List<int> currentLicenseIdList = null;
            // Get the ids of all licenses currently in the database
            using (var db = this.dbProvider.GetDb())
            {
                currentLicenseIdList = db.Licenses.Select(x => x.Id).ToList();
            }
            // New items contribute ids of zero or less here, which only match database ids that
            // are themselves zero or less. Example: database ids 1, 2, 3 and list ids 1, 3, 0
            // remove license 2 only.
            List<int> newLicenseIdList = vm.Licenses.Select(x => x.LicenseId).ToList();

            // For each license id (entry) in the currently used license id list,
            // check if it can also be found in the new license id list.
            // If not, it means, that a user removed the license (-> deletion intention).
            foreach (var currentLicenseId in currentLicenseIdList)
            {
                if (!newLicenseIdList.Contains(currentLicenseId))
                {
                    // delete that license from the database
                    licenseService.RemoveLicense(currentLicenseId);
                }
            }

            foreach (var newItem in newItems)
            {
                // Add the new licenses to the database
                int licenseId = licenseService.AddLicense(newItem.LicenseKey);

                // Handle license assignment to devices
                if (newItem.AssignedDeviceId >= 1)
                {
                    // AddLicense returns the id of the stored license, which is used right away
                    // for the assignment; an AssignedDeviceId below 1 means no device.
                    licenseService.AssignLicenseToDevice(licenseId, newItem.AssignedDeviceId);
                }
            }

            foreach (var existingItem in existingItems)
            {
                // Handle license assignment to devices
                if (existingItem.AssignedDeviceId >= 1)
                {
                    // Avoids a redundant call: license 5 already on device 7 with item device 7 is
                    // skipped, while item device 8 triggers the assignment.
                    if (!IsLicenseAlreadyAssignedToDevice(existingItem.LicenseId, existingItem.AssignedDeviceId))
                    {
                        licenseService.AssignLicenseToDevice(existingItem.LicenseId, existingItem.AssignedDeviceId);
                    }
                }
                else
                {
                    // device id is 0. License is not assigned to any device.
                    if (!IsLicenseAlreadyAssignedToAnyDevice(existingItem.LicenseId))
                    {
                        // Unassign runs unless the license exists with no device, so a license
                        // currently on a device, or one no longer found, is passed to
                        // UnassignLicenseFromDevice.
                        licenseService.UnassignLicenseFromDevice(existingItem.LicenseId);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the license with its device and returns true only when the license exists and its
        /// device id equals deviceId; a missing license, or one without a device, gives false. The
        /// query runs again for each Any and First call.
        /// </summary>
        private bool IsLicenseAlreadyAssignedToDevice(int licenseId, int deviceId)
        {
            using (var db = this.dbProvider.GetDb())
            {
                IQueryable<LicenseModel> query = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.Id == licenseId);
                if (!query.Any())
                {
                    return false;
                }

                if (query.First().AssignedDevice == null)
                {
                    return false;
                }

                return query.First().AssignedDevice.Id == deviceId;
            }
        }

        /// <summary>
        /// Returns true only when the license exists and has no assigned device; a missing license,
        /// or one with a device, gives false.
        /// </summary>
        private bool IsLicenseAlreadyAssignedToAnyDevice(int licenseId)
        {
            using (var db = this.dbProvider.GetDb())
            {
                IQueryable<LicenseModel> query = db.Licenses.Include(x => x.AssignedDevice).Where(x => x.Id == licenseId);
                if (!query.Any())
                {
                    return false;
                }

                return query.First().AssignedDevice == null;
            }
        }
    }
}
