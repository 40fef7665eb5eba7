/*
 * Pairs the auto-logon upload dialog with a view model that lists three maintenance steps in
 * order: enter maintenance mode, upload the given auto-logon item, then leave maintenance mode.
 */
using DevExpress.Mvvm.POCO;

using VisuNetCC.Infrastructure.DataTypes;
using DevExpress.Mvvm.Native;
using VisuNetCC.Views.RMDevices.DataTypes;

using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs;
public partial class UploadAutoLogonDialog : UserControl
{
    public UploadAutoLogonDialog()
	{
		InitializeComponent();
	}
}

public class UploadAutoLogonViewModel : MaintenanceDialogViewModelBase
{
    public static UploadAutoLogonViewModel Create(int deviceId, AutoLogonItem autoLogonItem)
    {
        return ViewModelSource.Create(() => new UploadAutoLogonViewModel(deviceId, autoLogonItem));
    }

    public UploadAutoLogonViewModel(int deviceId, AutoLogonItem autoLogonItem) : base(deviceId ) 
    {
		// Steps are appended to MaintenanceServiceSteps in array order, so the upload step sits
		// between entering and leaving maintenance mode.
		new MaintenanceServiceFunctionStep[]
		{
			new EnterMaintenanceModeFunctionStep(),
			new UploadAutoLogonStep(autoLogonItem),
			new LeaveMaintenanceModeFunctionStep()
		}
		.ForEach(step => MaintenanceServiceSteps.Add(step));
	}
}
