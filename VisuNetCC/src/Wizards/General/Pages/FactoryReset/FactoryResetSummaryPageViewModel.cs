/*
 * Wizard page that lists the devices to be factory reset and blocks the next step while any of
 * them has a problem. OnLoaded resolves services from the IoC container, then rebuilds
 * TargetDevices from the parent wizard's AutoRunScripts, turning each wrapper into a summary item
 * whose error state comes from CheckIfDeviceHasError. CanGoForward reads those error flags.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;
using VisuNetCC.Properties;
using VisuNetCC.ProfileDialogs.Services;
using VisuNetCC.Wizards.General.Models.FactoryReset;

namespace VisuNetCC.Wizards.General.Pages.FactoryReset
{
	public class FactoryResetSummaryPageViewModel : PageViewModelBase, ISupportWizardNextCommand
	{
		FactoryRestActionModelBase actionModel;
		IDbProvider dbProvider;
		IDeviceItemFactory deviceItemFactory;
		LicenseChecker licenseChecker;
		public ObservableCollection<FactoryResetSummaryDeviceItem> TargetDevices { get; set; } = new ObservableCollection<FactoryResetSummaryDeviceItem>();
        public string Description => Strings.Wizard_Image_FactoryResetSummaryPageView_Desciption_01;

        public FactoryResetSummaryPageViewModel()
		{
			this.ShowBackButton = true;
			this.ShowExecuteButton = true;
			this.ShowCancelButton = true;
		}

		/// <summary>
		/// Services must be resolved before RefreshData, since building each summary item uses the
		/// device item factory and the license checker; the casts of Parent throw if the wizard
		/// does not implement IAutoRunScriptWizardViewModel.
		/// </summary>
		public override void OnLoaded()
		{
			this.dbProvider = IoC.Instance.Get<IDbProvider>();
			this.deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
			this.licenseChecker = IoC.Instance.Get<LicenseChecker>();
			this.TargetDevices.Clear();
			this.actionModel = ((IAutoRunScriptWizardViewModel)this.Parent).ActionModel;
			RefreshData();
		}

		public FactoryResetSummaryDeviceItem CreateSummaryDeviceItem(AutoRunScriptWrapper device)
		{
			var dev = this.deviceItemFactory.CreateItem<FactoryResetSummaryDeviceItem>(device.DeviceId);
			dev.ImagePath = device.ImagePath;
			var errorMessage = this.CheckIfDeviceHasError(dev);
			dev.HasError = String.IsNullOrEmpty(errorMessage) == false;
			dev.ErrorMessage = errorMessage;
			return dev;
		}

		/// <summary>
		/// Checks run in a fixed order and only the first failure is reported, so an offline device
		/// never shows a license or image message; an empty string means no error.
		/// </summary>
		public string CheckIfDeviceHasError(FactoryResetSummaryDeviceItem deviceItem)
		{
			if (deviceItem.OnlineStatus != ConnectionStatus.Online)
				return "Device is not online.";
			if (!this.licenseChecker.RmHasCCLicense(deviceItem.DeviceId))
				return "No valid VisuNet Control Center License.";
			if (string.IsNullOrWhiteSpace(deviceItem.ImagePath))
				return "Image Path is not valid.";
			return String.Empty;
		}

		void ClearData()
		{
			this.TargetDevices.Clear();
		}

		public void RefreshData()
		{
			ClearData();

			// An exception ends the loop and is only logged, leaving just the items added before
			// the failure.
			try
			{
				foreach (var autoRunScriptWrapper in ((IAutoRunScriptWizardViewModel)this.Parent).AutoRunScripts)
				{
					this.TargetDevices.Add(this.CreateSummaryDeviceItem(autoRunScriptWrapper));
				}
			}
			catch (Exception e)
			{
				Log.Error(this, "Populate Device list.", e);
			}
		}

		/// <summary>
		/// An empty device list allows going forward, because Any returns false for an empty
		/// collection.
		/// </summary>
		public bool CanGoForward
		{
			get
			{
				if (TargetDevices != null)
				{
					return TargetDevices.Any(x => x.HasError) == false;
				}
				return false;
			}
		}

		public void OnGoForward(System.ComponentModel.CancelEventArgs e)
		{
		}
	}
}
