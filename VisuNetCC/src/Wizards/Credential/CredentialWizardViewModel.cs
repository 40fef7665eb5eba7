/*
 * Drives the credential wizard. It sets five step captions and starts with a welcome page and an
 * action-selection page. Later calls rebuild the page list at run time: RemoveAllFollowingPages
 * trims everything after the current page, the Add methods append action pages, and AddEndingPages
 * closes the list. The SetAction methods then choose which action model runs. Every action model
 * built here receives the same CredentialWizardModel, so values entered on different pages reach
 * one shared object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.Properties;
using VisuNetCC.Wizards.Credential.Models;
using VisuNetCC.Wizards.Credential.Pages;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Wizards.General.Pages;

namespace VisuNetCC.Wizards.Credential
{
    public class CredentialWizardViewModel : WizardViewModel
    {
        /// <summary>
        /// The base receives an empty device list. Step captions and the two fixed pages are loaded
        /// first, and CredentialWizardModel is assigned last, so it is in place before any
        /// SetAction method can be called on the finished instance.
        /// </summary>
        public CredentialWizardViewModel() : base(new List<int>())
        {
            LoadWizardCategorySteps();
            LoadWizardPageList();
            WizardWidth = 1000;
            WizardHeight = 600;

            CredentialWizardModel = new CredentialWizardModel();
        }

        private void LoadWizardCategorySteps()
        {
            WizardCategorySteps.Add(Strings.CredentialWizardViewModel_Step_Welcome);
            WizardCategorySteps.Add(Strings.CredentialWizardViewModel_Step_SelectAction);
            WizardCategorySteps.Add(Strings.CredentialWizardViewModel_Step_PrepareAction);
            WizardCategorySteps.Add(Strings.CredentialWizardViewModel_Step_Summary);
            WizardCategorySteps.Add(Strings.CredentialWizardViewModel_Step_Execute);
        }

        private void LoadWizardPageList()
        {
            // The PageCategory values 0 to 4 used in this class follow the order of the five
            // captions added in LoadWizardCategorySteps, so 0 goes with Welcome and 1 with
            // SelectAction.
            WizardPageList.Add(new WizardPageItem { PageType = typeof(StartCredentialPageView), PageCategory = 0 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectCredentialActionPageView), PageCategory = 1 });
        }

        /// <summary>
        /// Drops every page after the current one so a different action branch can be appended.
        /// Example: with seven pages and CurrentPageIndex 1, startIndex is 2 and RemoveRange
        /// removes 7 - 2 = 5 pages, leaving only the start and selection pages.
        /// </summary>
        public void RemoveAllFollowingPages()
        {
            int startIndex = (int)(CurrentPageIndex + 1);
            // When the current page is already the last one, nothing follows it. Returning here
            // also keeps RemoveRange from getting a start past the end of the list, which would
            // throw.
            if (WizardPageList.Count <= startIndex)
            {
                return;
            }

            WizardPageList.RemoveRange(startIndex, WizardPageList.Count - startIndex);
        }

        /// <summary>
        /// Appends the summary page under category 3 and the task-runner page under category 4,
        /// after whatever action pages were added before.
        /// </summary>
        public void AddEndingPages()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SummaryPageView), PageCategory = 3 });
            WizardPageList.Add(new WizardPageItem { PageType = typeof(TaskRunnerPageView), PageCategory = 4 });
        }

        /// <summary>
        /// Unlike the other Add methods, this one files its page under category 1, the
        /// action-selection step, not category 2.
        /// </summary>
        public void AddSelectChangePasswordPagesPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(SelectChangePasswordPagesPageView), PageCategory = 1 });
        }

        public void AddUpdateAutoLogonPage()
        {
            WizardPageList.Add(new WizardPageItem{ PageType = typeof(UpdateAutoLogonPageView), PageCategory = 2});
        }

        public void AddUpdateProfileCredentialsPage()
        {
            WizardPageList.Add(new WizardPageItem{ PageType = typeof(UpdateProfileCredentialsPageView), PageCategory = 2});
        }

        public void AddUpdateShell5CommunicationPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType= typeof(UpdateShell5CommunicationPageView), PageCategory = 2 });
        }

        public void AddUpdateShell6CommunicationPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(UpdateShell6CommunicationPageView), PageCategory = 2 });
        }

        public void AddChangeDesktopSharingPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(ChangeDesktopSharingPageView), PageCategory = 2 });
        }

        public void AddChangeFactoryResetPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(ChangeFactoryResetPageView), PageCategory = 2 });
        }

        public void AddChangeLocalUserPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(ChangeLocalUserPageView), PageCategory = 2 });
        }

        public void AddChangeLocalUserRolePage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(ChangeLocalUserRolePageView), PageCategory = 2 });
        }

        public void AddChangeSmartScreenSaverPage()
        {
            WizardPageList.Add(new WizardPageItem { PageType = typeof(ChangeSmartScreenSaverPageView), PageCategory = 2 });
        }

        /// <summary>
        /// Each SetAction method replaces ActionModel with a new instance. It is built from the
        /// current SelectedDeviceIds, a localized caption and the shared CredentialWizardModel, so
        /// the last SetAction method called decides which action runs.
        /// </summary>
        public void SetActionChangeCredentialModel()
        {
            ActionModel = new ActionChangeCredentialModel(SelectedDeviceIds, Strings.CredentialWizardViewModel_SetActionChangeCredentialModel_ChangeCredentials, CredentialWizardModel);
        }

        public void SetActionUpdateAutoLogonCredentialModel()
        {
            ActionModel = new ActionUpdateAutoLogonCredentialModel(SelectedDeviceIds, Strings.CredentialWizardViewModel_SetActionUpdateAutoLogonCredentialModel_UpdateAutoLogon, CredentialWizardModel);
        }

        public void SetActionUpdateProfileCredentialModel()
        {
            ActionModel = new ActionUpdateProfileCredentialModel(SelectedDeviceIds, Strings.CredentialWizardViewModel_SetActionUpdateProfileCredentialModel_UpdateProfileCredentials, CredentialWizardModel);
        }

        public void SetActionUpdateCommunicationCredentialModel()
        {
            ActionModel = new ActionUpdateCommunicationCredentialModel(SelectedDeviceIds, Strings.CredentialWizardViewModel_SetActionUpdateCommunicationCredentialModel_UpdateCommunicationAuthentication, CredentialWizardModel);
        }

        /// <summary>
        /// Passed to every action model that the SetAction methods create.
        /// </summary>
        public CredentialWizardModel CredentialWizardModel { get; set; }

    }
}
