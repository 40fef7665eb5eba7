using VisuNetCC.Views.RMDevices.DataTypes;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.Native;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Defines the <see cref="UploadSettingsViewModel" />
	/// </summary>
	public class UploadSettingsViewModel : MaintenanceDialogViewModelBase
	{
		#region Methods

		/// <summary>
		/// The Create
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <returns>The <see cref="UploadSettingsViewModel"/></returns>
		public static UploadSettingsViewModel Create(int deviceId)
		{
			// The constructor is protected, so code outside the class hierarchy must create
			// instances here.
			return ViewModelSource.Create<UploadSettingsViewModel>(() => new UploadSettingsViewModel(deviceId));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UploadSettingsViewModel"/> class.
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		protected UploadSettingsViewModel(int deviceId)
					  : base(deviceId)
		{
			// The shell settings upload runs between entering and leaving maintenance mode and
			// takes no input here.
			new MaintenanceServiceFunctionStep[] { new EnterMaintenanceModeFunctionStep(),
				  new UploadRmShellSettingsStep(),
				  new LeaveMaintenanceModeFunctionStep()
			}.ForEach(step => this.MaintenanceServiceSteps.Add(step));
		}

		#endregion Methods
	}
}
