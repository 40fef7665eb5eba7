/*
 * Asks the user for a message in a dialog and sends it as a notification to one or more devices.
 * Execute stores the target ids and a new view model, then shows the dialog. OK stays disabled
 * until the message contains non-whitespace text, and pressing it sends the message to each device
 * on a background task, looking up each device's service through the locator.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using VisuNetCC.CommunicationServices;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure.Extensions;
using VisuNetCC.Properties;

namespace VisuNetCC.Commands;

internal class BroadcastMessageCommand
{
    private readonly IDialogService dialogService;
    private readonly RmDeviceServiceLocator rmServiceLocator;
    private readonly DelegateCommand okCommand;
    private IList<int> deviceIds;
    private BroadcastMessageDialogViewModel vm;

    public BroadcastMessageCommand(IDialogService dialogService, RmDeviceServiceLocator rmServiceLocator)
    {
        this.dialogService = dialogService;
        this.rmServiceLocator = rmServiceLocator;
        okCommand = new DelegateCommand(OnOkay, CanOkay);
    }

    public void Execute(int deviceId)
    {
        Execute(new List<int> { deviceId });
    }

    public void Execute(IList<int> deviceIds)
    {
        this.deviceIds = deviceIds;
        vm = new BroadcastMessageDialogViewModel();
        // Every property change of the view model re-evaluates CanOkay, so OK becomes enabled as
        // soon as text is typed.
        vm.PropertyChanged += (_, __) => okCommand.RaiseCanExecuteChanged();
        ShowDialog();
    }

    private void ShowDialog()
    {
        var buttonOk = new UICommand
        {
            Caption = Strings.DialogButton_Okay, IsDefault = true, Command = okCommand, IsCancel = false, Id = MessageResult.OK
        };
        var buttonCancel = new UICommand
        {
            Caption = Strings.DialogButton_Cancel, IsDefault = false, IsCancel = true, Id = MessageResult.Cancel
        };

        dialogService.ShowDialog(new[] { buttonOk, buttonCancel }, Strings.BroadcastMessage_DialogTitle,
            "BroadcastMessageDialogView", vm);
    }

    public void OnOkay()
    {
        // Runs on the thread pool so the UI thread is not blocked while the sends are started.
        Task.Run(() => { SendToAll(vm.Message, deviceIds); });
    }

    public bool CanOkay()
    {
        return !string.IsNullOrWhiteSpace(vm?.Message);
    }

    private void SendToAll(string message, IList<int> deviceIds)
    {
        // Each send is started without being awaited, so one slow device does not hold up the
        // others.
        foreach (var deviceId in deviceIds)
            rmServiceLocator.GetInstance(deviceId)
                .ShowNotificationAsync(Strings.BroadcastMessage_MessageTitle, message).FireAndForget();
    }
}
