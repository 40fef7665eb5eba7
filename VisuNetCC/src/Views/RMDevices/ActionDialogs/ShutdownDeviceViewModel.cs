using VisuNetCC.Views.RMDevices.DataTypes;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.Native;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Defines the <see cref="ShutdownDeviceViewModel" />
	/// </summary>
	public class ShutdownDeviceViewModel : MaintenanceDialogViewModelBase
	{
		#region Methods

		/// <summary>
		/// The Create
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <returns>The <see cref="ShutdownDeviceViewModel"/></returns>
		public static ShutdownDeviceViewModel Create(int deviceId)
		{
			// ViewModelSource builds a runtime subclass that adds change notification, so
			// instances must come from here rather than plain new.
			return ViewModelSource.Create<ShutdownDeviceViewModel>(() => new ShutdownDeviceViewModel(deviceId));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShutdownDeviceViewModel"/> class.
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		protected ShutdownDeviceViewModel(int deviceId)
					  : base(deviceId)
		{
			// The sequence ends at the shutdown step; no leave-maintenance step is added.
			new MaintenanceServiceFunctionStep[] { new EnterMaintenanceModeFunctionStep(),
				  new ShutdownDeviceStep(),
			}.ForEach(step => this.MaintenanceServiceSteps.Add(step));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShutdownDeviceViewModel"/> class.
		/// </summary>
		public ShutdownDeviceViewModel()
		{
			// Calls the base parameterless constructor, so no device id is passed.
			new MaintenanceServiceFunctionStep[] { new EnterMaintenanceModeFunctionStep(),
				  new ShutdownDeviceStep(),
			}.ForEach(step => this.MaintenanceServiceSteps.Add(step));
		}

		#endregion Methods
	}
}
