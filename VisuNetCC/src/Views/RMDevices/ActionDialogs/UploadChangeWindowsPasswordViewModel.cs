using VisuNetCC.Views.RMDevices.DataTypes;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.Native;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	/// <summary>
	/// Defines the <see cref="UploadChangeWindowsPasswordViewModel" />
	/// </summary>
	public class UploadChangeWindowsPasswordViewModel : MaintenanceDialogViewModelBase
	{
		#region Methods

		/// <summary>
		/// The Create
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <param name="changeWindowsPasswordItem">The changeWindowsPasswordItem<see cref="ChangeWindowsPasswordItem"/></param>
		/// <returns>The <see cref="UploadChangeWindowsPasswordViewModel"/></returns>
		public static UploadChangeWindowsPasswordViewModel Create(int deviceId, ChangeWindowsPasswordItem changeWindowsPasswordItem)
		{
			// ViewModelSource builds a runtime subclass with change notification; the password
			// item is captured by the lambda.
			return ViewModelSource.Create<UploadChangeWindowsPasswordViewModel>(() => new UploadChangeWindowsPasswordViewModel(deviceId, changeWindowsPasswordItem));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UploadChangeWindowsPasswordViewModel"/> class.
		/// </summary>
		/// <param name="deviceId">The deviceId<see cref="int"/></param>
		/// <param name="changeWindowsPasswordItem">The changeWindowsPasswordItem<see cref="ChangeWindowsPasswordItem"/></param>
		public UploadChangeWindowsPasswordViewModel(int deviceId, ChangeWindowsPasswordItem changeWindowsPasswordItem)
					  : base(deviceId)
		{
			// Added in array order so the password change sits between entering and leaving
			// maintenance mode; the item goes to the step as given, unchecked here.
			new MaintenanceServiceFunctionStep[] { new EnterMaintenanceModeFunctionStep(),
				  new ChangeWindowsPasswordStep(changeWindowsPasswordItem),
				  new LeaveMaintenanceModeFunctionStep()
			}.ForEach(step => this.MaintenanceServiceSteps.Add(step));
		}

		#endregion Methods
	}
}
