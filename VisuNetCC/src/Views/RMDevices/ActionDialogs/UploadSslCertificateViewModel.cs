using VisuNetCC.Views.RMDevices.DataTypes;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.Native;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Defines the <see cref="UploadSslCertificateViewModel" />
	/// </summary>
	public class UploadSslCertificateViewModel : MaintenanceDialogViewModelBase
	{
		#region Methods

		/// <summary>
		/// The Create
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <returns>The <see cref="UploadSslCertificateViewModel"/></returns>
		public static UploadSslCertificateViewModel Create(int deviceId, ImportSslCertificateViewModel importCertificateViewModel)
		{
			// ViewModelSource builds a runtime subclass with change notification; the import view
			// model is captured by the lambda.
			return ViewModelSource.Create<UploadSslCertificateViewModel>(() => new UploadSslCertificateViewModel(deviceId, importCertificateViewModel));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UploadSslCertificateViewModel"/> class.
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		public UploadSslCertificateViewModel(int deviceId, ImportSslCertificateViewModel importCertificateViewModel)
					  : base(deviceId)
		{
			// Enter maintenance mode, import the certificate from importCertificateViewModel, then
			// leave, in that order.
			new MaintenanceServiceFunctionStep[] { new EnterMaintenanceModeFunctionStep(),
				  new ImportSslCertificateStep(importCertificateViewModel),
				  new LeaveMaintenanceModeFunctionStep()
			}.ForEach(step => this.MaintenanceServiceSteps.Add(step));
		}

		public UploadSslCertificateViewModel()
		{
			
		}

		#endregion Methods
	}
}
