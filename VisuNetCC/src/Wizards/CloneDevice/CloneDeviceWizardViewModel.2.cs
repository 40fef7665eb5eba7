/*
 * Sets up the clone-device wizard. The constructor fills the step labels and the fixed page
 * sequence, sizes the window, and then builds the shared CloneDeviceModel around the single
 * selected device, which serves as the golden master. Pages reach that model through
 * CloneDeviceModel; for example, the license page casts its Parent to this type in OnLoaded.
 * Profile pages are not in the fixed sequence: AddSelectProfilePages and AddEditProfilePages add a
 * given number of them later through the base class's AddPages.
 */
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
            var factory = IoC.Instance.Get<IDeviceItemFactory>();

            LoadWizardCategorySteps();
            LoadWizardPageList();

            WizardWidth = 1000;
            WizardHeight = 600;

            // Exactly one id is accepted. With zero or with two or more ids the error is logged
            // and CloneDeviceException leaves the constructor, so no wizard instance is returned
            // and CloneDeviceModel is never set. The step and page lists are already filled by
            // then.
            if (selectedDeviceIds.Count() != 1)
            {
                Log.Error(this,
                    "There are more than one or no device selected for this wizard. It should be only one Golden Master.",
                    null);
                throw new CloneDeviceException("Could not get selected device for the clone process.");
            }

            // The single id is loaded as a CloneDeviceItem and becomes the golden master, whose
            // offline data and shell version later pages read.
            var goldenMaster = factory.CreateItem<CloneDeviceItem>(selectedDeviceIds[0]);
            CloneDeviceModel = new CloneDeviceModel()
                               {
                                   GoldenMaster = goldenMaster
                               };
        }

        /// <summary>
        /// Five step labels, one for each CategrorySteps value used in LoadWizardPageList.
        /// </summary>
        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add("Welcome");
            WizardCategorySteps.Add("Source Device");
            WizardCategorySteps.Add("Target Devices");
            WizardCategorySteps.Add("Edit Settings");
            WizardCategorySteps.Add("Apply to Device");
        }

        /// <summary>
        /// Fixes the base page sequence: welcome, two source-device pages, target selection,
        /// licenses and password under Edit Settings, then the shared summary and task-runner pages
        /// under Apply to Device.
        /// </summary>
        private void LoadWizardPageList()
        {
            WizardPageList.Add(new WizardPageItem()
                               {
                                   PageType = typeof(StartCloneDevicePageView),
                                   PageCategory = CategrorySteps.Welcome
                               });

            WizardPageList.Add(new WizardPageItem()
                               {
                                   PageType = typeof(CopiedSourceDeviceSettingsPageView),
                                   PageCategory = CategrorySteps.SourceDevice
                               });

            WizardPageList.Add(new WizardPageItem()
                               {
                                   PageType = typeof(SelectSourcePageView),
                                   PageCategory = CategrorySteps.SourceDevice
                               });

            WizardPageList.Add(new WizardPageItem()
                               {
                                   PageType = typeof(SelectTargetDeviceForCloningPageView),
                                   PageCategory = CategrorySteps.TargetDevices
                               });

			WizardPageList.Add(new WizardPageItem()
			{
				PageType = typeof(AddLicensesPageView),
                PageCategory = CategrorySteps.EditSettings
			});

			WizardPageList.Add(new WizardPageItem()
			{
                PageType = typeof(SetPasswordPageView),
                PageCategory = CategrorySteps.EditSettings
			});

			WizardPageList.Add(new WizardPageItem()
                               {
                                   PageType = typeof(Wizards.General.Pages.SummaryPageView),
                                   PageCategory = CategrorySteps.ApplyToDevice
                               });

            WizardPageList.Add(new WizardPageItem()
                               {
                                   PageType = typeof(Wizards.General.Pages.TaskRunnerPageView),
                                   PageCategory = CategrorySteps.ApplyToDevice
                               });
        }

        /// <summary>
        /// Adds pagesCount EditProfilePageView pages in the Edit Settings category, with
        /// SetPasswordPageView as the reference page type handed to the base AddPages.
        /// </summary>
        public void AddEditProfilePages(int pagesCount)
        {
            AddPages(pagesCount, typeof(EditProfilePageView), CategrorySteps.EditSettings, typeof(SetPasswordPageView));
        }

        /// <summary>
        /// Adds pagesCount SelectProfilePageView pages in the Source Device category, with
        /// SelectSourcePageView as the reference page type handed to AddPages.
        /// </summary>
        public void AddSelectProfilePages(int pagesCount)
        {
            AddPages(pagesCount, typeof(SelectProfilePageView), CategrorySteps.SourceDevice, typeof(SelectSourcePageView));
        }

        #region properties

        /// <summary>
        /// Set once in the constructor, so it is non-null for every wizard that was constructed
        /// successfully.
        /// </summary>
        public CloneDeviceModel CloneDeviceModel { get; private set; }

        #endregion
    }
}
