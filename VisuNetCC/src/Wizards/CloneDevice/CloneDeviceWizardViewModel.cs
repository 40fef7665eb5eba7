/*
 * Sets up the clone device wizard with five step captions, a fixed list of eight pages tagged with
 * categories, a 1000 by 600 size and a CloneDeviceModel whose golden master is built from the one
 * selected device id. Construction fails with a CloneDeviceException unless exactly one id is
 * passed. The two Add methods let later pages insert a given number of profile pages, and pages
 * read the shared model through their Parent wizard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.DataTypes.DeviceItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Interfaces;
using VisuNetCC.Wizards.CloneDevice.Model;
using VisuNetCC.Wizards.CloneDevice.Pages;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards.CloneDevice
{
  public class CloneDeviceWizardViewModel : WizardViewModel
  {
    public CloneDeviceWizardViewModel(IList<int> selectedDeviceIds) : base(selectedDeviceIds)
    {
      var deviceItemFactory = IoC.Instance.Get<IDeviceItemFactory>();
      LoadWizardCategorySteps();
      LoadWizardPageList();
      WizardWidth = 1000;
      WizardHeight = 600;

      // This check runs after the steps and pages are loaded. With zero ids or several ids it logs
      // and throws, so no wizard object is produced.
      if (selectedDeviceIds.Count() != 1)
      {
        Log.Error(this, "There are more than one or no device selected for this wizard. It should be only one Golden Master.");
        throw new CloneDeviceException("Could not get selected device for the clone process.");
      }


      // The golden master is the single selected device, built as a CloneDeviceItem through the
      // factory fetched above.
      var GoldenMaster = deviceItemFactory.CreateItem<CloneDeviceItem>(selectedDeviceIds[0]);
      CloneDeviceModel = new CloneDeviceModel() { GoldenMaster = GoldenMaster };
    }

    private void LoadWizardCategorySteps()
    {
      WizardCategorySteps.Add("Welcome");
      WizardCategorySteps.Add("Source Device");
      WizardCategorySteps.Add("Target Devices");
      WizardCategorySteps.Add("Edit Settings");
      WizardCategorySteps.Add("Apply to Device");
    }

    private void LoadWizardPageList()
    {
      // SOURCE and PASSWORD each get two fixed pages here, and the Add methods below add more
      // pages of those same two categories.
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(StartCloneDevicePageView), PageCategory = WizardCategories.START });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(CopiedSourceDeviceSettingsPageView), PageCategory = WizardCategories.SOURCE });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(SelectSourcePageView), PageCategory = WizardCategories.SOURCE });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(SelectTargetDeviceForCloningPageView), PageCategory = WizardCategories.TARGET });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(AddLicensesPageView), PageCategory = WizardCategories.PASSWORD });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(SetPasswordPageView), PageCategory = WizardCategories.PASSWORD });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(General.Pages.SummaryPageView), PageCategory = WizardCategories.DELIVERY });
      WizardPageList.Add(new WizardPageItem() { PageType = typeof(General.Pages.TaskRunnerPageView), PageCategory = WizardCategories.DELIVERY });
    }

    /// <summary>
    /// Profile editing pages join the PASSWORD category, which also holds SetPasswordPageView, the
    /// page type passed to AddPages with them.
    /// </summary>
    public void AddEditProfilePages(int pagesCount)
    {
      AddPages(pagesCount, typeof(EditProfilePageView), (int)WizardCategories.PASSWORD, typeof(SetPasswordPageView));
    }

    /// <summary>
    /// Profile selection pages join the SOURCE category, which also holds SelectSourcePageView, the
    /// page type passed to AddPages with them.
    /// </summary>
    public void AddSelectProfilePages(int pagesCount)
    {
      AddPages(pagesCount, typeof(SelectProfilePageView), (int)WizardCategories.SOURCE, typeof(SelectSourcePageView));
    }

    /// <summary>
    /// Set once in the constructor and shared with pages, which reach it by casting their Parent,
    /// as AddLicensesPageViewModel does.
    /// </summary>
    public CloneDeviceModel CloneDeviceModel { get; private set; }
  }
}
