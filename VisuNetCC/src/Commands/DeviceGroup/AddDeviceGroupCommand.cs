/*
 * Shows a create-group dialog and, if the user confirms with a non-empty name, inserts a new
 * device group into the database and broadcasts its id so listeners can refresh. Control runs from
 * Execute through GetViewModel, which can be overridden to supply another view model, then to the
 * dialog service, a short-lived database context and finally the messenger. The message is sent
 * only after SaveChanges has returned.
 */
using DevExpress.Mvvm;

using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Commands.DeviceGroup
{
    public class AddDeviceGroupCommand
    {
        private readonly IMessenger messenger;
        private readonly IDbProvider dbProvider;
        private readonly IDialogService dialogService;

        public AddDeviceGroupCommand(IDbProvider dbProvider, IMessenger messenger, IDialogService dialogService)
        {
            this.dbProvider = dbProvider;
            this.messenger = messenger;
            this.dialogService = dialogService;
        }

        public void Execute()
        {
            AddGroupDeviceModel viewModel = this.GetViewModel();
            const string dialogTitle = "Create Group";

            var dialog = this.dialogService.ShowDialog(MessageButton.OKCancel, dialogTitle, nameof(AddGroupDialog), viewModel);

            if (dialog != MessageResult.OK)
            {
                Log.Debug(this, @"Add device group canceled.");
                return;
            }

            if (string.IsNullOrEmpty(viewModel.Foldername))
            {
                Log.Error(this, @"Group Name cannot be null or empty.");
                return;
            }

            var deviceGroup = new DeviceGroupModel
            {
                Name = viewModel.Foldername,
            };

            // newGroupId starts at -1 and is replaced by item.Entity.Id. That value is read after
            // SaveChanges, once the key generated by the store has been written back to the
            // tracked entity.
            int newGroupId = -1;

            using (var db = this.dbProvider.GetDb())
            {
                var item = db.DeviceGroups.Add(deviceGroup);

                db.SaveChanges();
                newGroupId = item.Entity.Id;
            }

            this.messenger.Send(new DbDeviceGroupChangedMessage(newGroupId, Infrastructure.DataTypes.DeviceGroupChangeType.Added));
        }

        public virtual AddGroupDeviceModel GetViewModel()
        {
            return AddGroupDeviceModel.Create();
        }
    }
}
