using VisuNetCC.Views.RMDevices.DataTypes;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.Native;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Defines the <see cref="UploadAutoLogonViewModel" />
	/// </summary>
	public class UploadAutoLogonViewModel : MaintenanceDialogViewModelBase
	{
		#region Methods

		/// <summary>
		/// The Create
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <param name="autoLogonItem">The autoLogonItem<see cref="AutoLogonItem"/></param>
		/// <returns>The <see cref="UploadAutoLogonViewModel"/></returns>
		public static UploadAutoLogonViewModel Create(int deviceId, AutoLogonItem autoLogonItem)
		{
			// Goes through ViewModelSource so its runtime subclass adds change notification; plain
			// new skips that.
			return ViewModelSource.Create<UploadAutoLogonViewModel>(() => new UploadAutoLogonViewModel(deviceId, autoLogonItem));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UploadAutoLogonViewModel"/> class.
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <param name="autoLogonItem">The autoLogonItem<see cref="AutoLogonItem"/></param>
		public UploadAutoLogonViewModel(int deviceId, AutoLogonItem autoLogonItem)
					  : base(deviceId)
		{
			// Steps are added in array order: enter maintenance mode, upload the auto-logon item,
			// then leave maintenance mode.
			new MaintenanceServiceFunctionStep[] { new EnterMaintenanceModeFunctionStep(),
				  new UploadAutoLogonStep(autoLogonItem),
				  new LeaveMaintenanceModeFunctionStep()
			}.ForEach(step => this.MaintenanceServiceSteps.Add(step));
		}

		#endregion Methods
	}
}
