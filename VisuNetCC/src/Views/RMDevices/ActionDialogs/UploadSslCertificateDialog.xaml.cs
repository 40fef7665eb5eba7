/*
 * Pairs the SSL certificate upload dialog with a view model that wraps the import in maintenance
 * mode. It enters maintenance mode, imports the certificate described by an
 * ImportSslCertificateViewModel, then leaves maintenance mode.
 */
using DevExpress.Mvvm.POCO;

using VisuNetCC.Infrastructure.DataTypes;
using DevExpress.Mvvm.Native;
using VisuNetCC.Views.RMDevices.DataTypes;

using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs;
public partial class UploadSslCertificateDialog : UserControl
{
    public UploadSslCertificateDialog()
	{
		InitializeComponent();
	}
}

public class UploadSslCertificateViewModel : MaintenanceDialogViewModelBase
{
    public static UploadSslCertificateViewModel Create(int deviceId, ImportSslCertificateViewModel importCertificateViewModel)
    {
        return ViewModelSource.Create(() => new UploadSslCertificateViewModel(deviceId, importCertificateViewModel));
    }

    public UploadSslCertificateViewModel(int deviceId, ImportSslCertificateViewModel importCertificateViewModel) : base(deviceId ) 
    {
		// The import step sits second in list order, after entering and before leaving maintenance
		// mode.
		new MaintenanceServiceFunctionStep[]
		{
			new EnterMaintenanceModeFunctionStep(),
			new ImportSslCertificateStep(importCertificateViewModel),
			new LeaveMaintenanceModeFunctionStep()
		}
		.ForEach(step => MaintenanceServiceSteps.Add(step));
	}

	/// <summary>
	/// Adds no steps and passes no device id, so MaintenanceServiceSteps holds only what the base
	/// class puts there.
	/// </summary>
	public UploadSslCertificateViewModel() { }
}
