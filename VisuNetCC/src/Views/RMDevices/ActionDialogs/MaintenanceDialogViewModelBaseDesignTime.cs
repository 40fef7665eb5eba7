/*
 * Holds an empty type with only a parameterless constructor.
 */
namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
	public class MaintenanceDialogViewModelBaseDesignTime
	{
		public MaintenanceDialogViewModelBaseDesignTime()
		{
		}
	}
}
