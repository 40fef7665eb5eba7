/*
 * Groups a DevExpress license grid from menu or toolbar handlers and copies a row's license key to
 * the clipboard from a cell context menu. Each grouping handler clears existing grouping first, so
 * a new choice replaces the old one instead of stacking on it.
 */
using System;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using VisuNetCC.DataTypes.LicenseItems;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
	/// <summary>
	/// Interaction logic for LicenseManagerVault.xaml
	/// </summary>
	public partial class LicenseManagerVault
	{
		public LicenseManagerVault()
		{
			InitializeComponent();
			// The handler ignores its arguments, so passing nulls is fine; the grid opens grouped
			// by license type.
			OnGroupByLicenseType(null,null);
		}


		private void OnGroupByAssignedDeviceGroup(object sender, System.Windows.RoutedEventArgs e)
		{
			grid?.ClearGrouping();
			// Call order sets nesting: device group outer, device name inside it.
			grid?.GroupBy("AssignedDeviceGroup", false);
			grid?.GroupBy("AssignedDeviceName", false);
			
		}

		private void OnGroupByAssignedDevice(object sender, System.Windows.RoutedEventArgs e)
		{
			grid?.ClearGrouping();
			grid?.GroupBy("AssignedDeviceName", false);
			
		}

		private void OnGroupByLicenseType(object sender, System.Windows.RoutedEventArgs e)
		{
			grid?.ClearGrouping();
			grid?.GroupBy("LicenseTypeName", false);
			
		}
		
		private void OnClearGroupingClick(object sender, System.Windows.RoutedEventArgs e)
		{
			grid?.ClearGrouping();
			
			
		}
		
		private void CopyCellDataItem_OnItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{

				// If any step of this cast chain yields null, the next member access throws, and
				// the catch logs it rather than letting the click crash the dialog.
				var dataRow = ((sender as BarButtonItem).DataContext as GridCellMenuInfo).Row.Row as LicenseManagerItem;
				if (dataRow != null)
				{
					System.Windows.Clipboard.SetText(dataRow?.LicenseKey as string);
				}
			}
			catch (Exception ex)
			{
				Log.Error(this, "Could not copy row.", ex);
				
			}
		}
	}

	public class LicenseManagerInfoViewModel : DevExpress.Mvvm.ViewModelBase
	{
		
		public LicenseManagerInfoViewModel()
		{
		}
	}
}
