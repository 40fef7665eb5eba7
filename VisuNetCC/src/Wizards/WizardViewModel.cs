/*
 * Abstract base for wizards that keeps an ordered list of pages, the captions of the wizard steps
 * and the current position in both. Subclasses fill WizardPageList and WizardCategorySteps.
 * OnLoaded shows the current page, first page 0. Each Next or Back call does the following in
 * order: marks a page change as running, raises OnInternalNext or OnInternalBack for the page
 * still shown, calls the Before hook, moves the index, navigates through the WizardService and
 * sets CurrentWizardStep from the new page's category. It then calls the After hook. The page
 * change ends when the leaving page's OnUnloadedBase sets IsPageChangeRunning back to false.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using VisuNetCC.Wizards.General.Pages;
using VisuNetCC.Db.Models;
using VisuNetCC.Wizards.General.Models;
using VisuNetCC.Infrastructure;
using System;
using VisuNetCC.Resources;
using System.Windows;
using VisuNetCC.Interfaces;

using Windows = System.Windows;

namespace VisuNetCC.Wizards
{
    public abstract class WizardViewModel : ViewModelBase
    {
        #region PrivateVariables

        /// <summary>
        /// Index into WizardCategorySteps, bound by the view to highlight the current step.
        /// </summary>
        private int currentWizardStep = 0;
        /// <summary>
        /// Index into WizardPageList of the page shown now.
        /// </summary>
        private int currentPageIndex = 0;
        /// <summary>
        /// While true, the Next command cannot execute and OnBaseNext returns at once.
        /// </summary>
        private bool isPageChangeRunning = false;
        private bool isWaitIndicatorVisible = false;

        #endregion

        #region ProtectedVariables

        protected int CurrentPageIndex
        {
            get
            {
                return currentPageIndex;
            }
            set
            {
                // Every change to the page index is logged at warning level.
                Log.Warn(this, $"Changing CurrentPageIndex from {currentPageIndex} to {value}");
                currentPageIndex = value;
            }
        }

        #endregion

        #region PublicVariables

        /// <summary>
        /// Device working copy - will be used within the hole wizard
        /// </summary>
        public List<DeviceModel> WorkingCopyDevices { get; } = new List<DeviceModel>();

        /// <summary>
        /// Step captions; a page's PageCategory selects which caption is the current step.
        /// </summary>
        public ObservableCollection<string> WizardCategorySteps { get; } = new ObservableCollection<string>();

        public int WizardHeight { get; set; } = 400;

        public int WizardWidth { get; set; } = 700;

        /// <summary>
        /// A List of diffrent pages within this wizard
        /// </summary>
        public List<WizardPageItem> WizardPageList { get; } = new List<WizardPageItem>();

        /// <summary>
        /// indicates if the last navigation went forward
        /// </summary>
        public bool LastDirectionNext = true;

        #endregion

        #region public events

        /// <summary>
        /// Raised before the page index moves, so handlers run on the page being left. Pages
        /// subscribe while loaded.
        /// </summary>
        public event EventHandler<EventArgs> OnInternalNext;
        public event EventHandler<EventArgs> OnInternalBack;

        #endregion

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public WizardViewModel(IList<int> selectedDeviceIds)
        {
            // The ids are copied, so later changes to the caller's list do not affect the wizard.
            SelectedDeviceIds = new List<int>(selectedDeviceIds);
            CreateCommands();
        }

        #endregion

        #region Props

        public List<int> SelectedDeviceIds { get; }

        #endregion

        #region Commands

        public ICommand FinishCommand { get; private set; }
        public ICommand ViewLoadedCommand { get; private set; }
        /// <summary>
        /// The command parameter is the current page; its canExecute consults that page.
        /// </summary>
        public DelegateCommand<object> NextCommand { get; private set; }
        public DelegateCommand<object> BackCommand { get; private set; }

        #endregion

        #region Services

        internal IWizardService WizardService
        {
            get { return GetService<IWizardService>(); }
        }

        #endregion

        #region Properties

        public int CurrentWizardStep
        {
            get
            {
                return currentWizardStep;
            }
            set
            {
                // The DevExpress SetProperty raises PropertyChanged only when the value actually
                // changes.
                SetProperty(ref currentWizardStep, value, () => CurrentWizardStep);
            }
        }

        public virtual bool IsWaitIndicatorVisible
        {
            get
            {
                return isWaitIndicatorVisible;
            }
            set
            {
                SetProperty(ref isWaitIndicatorVisible, value, () => IsWaitIndicatorVisible);
            }
        }

        public virtual bool IsPageChangeRunning
        {
            get
            {
                return isPageChangeRunning;
            }
            set
            {
                SetProperty(ref isPageChangeRunning, value, () => IsPageChangeRunning);
            }
        }

        /// <summary>
        /// Subclasses rebuild this in RefreshActionModel; the base implementation leaves it
        /// unchanged.
        /// </summary>
        public ActionModelBase ActionModel { get; set; }

        #endregion

        #region Virtuals

        public virtual void RefreshActionModel()
        {

        }

        #endregion

        #region Helper methods

        public void RemovePages(Type typeOfPageToRemove)
        {
            // Removes every page of that type, not just the first.
            WizardPageList.RemoveAll(x => x.PageType == typeOfPageToRemove);
        }

        /// <summary>
        /// Inserts pagesCount pages of one type after the last page of type pageTypeOfPageBefore.
        /// For example, [A, B, C] with 2 pages of X after B gives [A, B, X, X, C]. A count of zero
        /// or less inserts nothing.
        /// </summary>
        public void AddPages(int pagesCount, Type pageTypeToAdd, int pageCategoryToAdd, Type pageTypeOfPageBefore)
        {
            Log.Debug(this, "Enter AddPages()");

            int pageIndex = -1;

            for (int i = 0; i < WizardPageList.Count; i++)
            {
                // The loop keeps going after a match, so the last page of that type wins.
                if (WizardPageList[i].PageType == pageTypeOfPageBefore)
                {
                    pageIndex = i;
                }
            }

            if (pageIndex == -1)
            {
                // When no such page exists, only an error is logged and the list stays unchanged.
                Log.Error(this, "Could not find the Page before " + pageTypeOfPageBefore.FullName);
                return;
            }

            for (int i = 1; i <= pagesCount; i++)
            {
                WizardPageList.Insert(pageIndex + i, new WizardPageItem() { PageType = pageTypeToAdd, PageCategory = pageCategoryToAdd });
            }
        }

        #endregion

        #region PrivateMethodes

        #region PublicMethodes

        internal virtual void OnFinished()
        {

        }

        /// <summary>
        /// OnLoaded which is called right after the window has been loaded - called to initialize the first page
        /// </summary>
        internal virtual void OnLoaded()
        {
            Log.Debug(this, $"OnLoaded() enter. page: {CurrentPageIndex}");

            // Requires a page at CurrentPageIndex; an empty WizardPageList throws here.
            WizardService.Navigate(WizardPageList[CurrentPageIndex].PageType.FullName, WizardPageList[CurrentPageIndex].PageButtonModel, this);
        }

        /// <summary>
        /// OnNext which is called when the use navigate forward
        /// </summary>
        internal void OnBaseNext()
        {
            Log.Debug(this, $"OnBaseNext() enter. page: {CurrentPageIndex}");

            // A second Next while a change is still running is ignored.
            if (IsPageChangeRunning)
            {
                Log.Warn(this, $"OnBaseNext returned. {IsPageChangeRunning}");
                return;
            }
            IsPageChangeRunning = true;
            // Re-queries the command so its button turns disabled now that IsPageChangeRunning is
            // true.
            NextCommand.RaiseCanExecuteChanged();

            // Call before we change active Page index to have an action on last ative page
            OnInternalNext?.Invoke(this, EventArgs.Empty);

            BeforeOnNext();

            CurrentPageIndex++;
            
            // The check runs after the increment. With three pages, leaving index 1 gives 2 and
            // navigates. Leaving index 2 gives 3, and 3 + 1 > 3, so only an error is logged and no
            // page loads.
            if (CurrentPageIndex + 1 > WizardPageList.Count)
            {
                Log.Error(this, $"The wizard try to navigate to the next page, but he could not found one.");
            }
            else
            {
                LastDirectionNext = true;
                CurrentPageIndex = CurrentPageIndex >= 0 ? CurrentPageIndex : 0;

                // navigate to next page, page change is completed after new page is loaded - control OnLoaded()
                WizardService.Navigate(WizardPageList[CurrentPageIndex].PageType.FullName, WizardPageList[CurrentPageIndex].PageButtonModel, this);
            
                // The step bar follows the category of the page navigated to, not a step counter.
                CurrentWizardStep = WizardPageList[CurrentPageIndex].PageCategory;
			}
			// AfterOnNext runs whether or not a next page was found.
			AfterOnNext();
			Log.Debug(this, $"OnBaseNext leave. page: {CurrentPageIndex}");
        }

        internal virtual void BeforeOnNext()
        {
        }

        internal virtual void AfterOnNext()
        {
        }

        /// <summary>
        /// Called when the user hit the back button
        /// </summary>
        internal void OnBaseBack()
        {
            Log.Debug(this, $"OnBaseBack enter. page: {CurrentPageIndex}");

            // Back has no early return for a running change, and its canExecute does not check
            // IsPageChangeRunning either.
            IsPageChangeRunning = true;
            BackCommand.RaiseCanExecuteChanged();

            // Call before we change active Page index to have an action on last ative page
            OnInternalBack?.Invoke(this, EventArgs.Empty);

            BeforeOnBack();

            CurrentPageIndex--;

            LastDirectionNext = false;

            // From the first page, the decrement gives -1, which is clamped to 0, so Back reloads
            // page 0.
            CurrentPageIndex = CurrentPageIndex >= 0 ? CurrentPageIndex : 0;

            // The page change completes when the previous page has loaded, as in OnBaseNext.
            WizardService.Navigate(WizardPageList[CurrentPageIndex].PageType.FullName, WizardPageList[CurrentPageIndex].PageButtonModel, this);

            CurrentWizardStep = WizardPageList[CurrentPageIndex].PageCategory;

            AfterOnBack();

            Log.Debug(this, $"OnBaseBack leave. page: {CurrentPageIndex}");
        }

        internal virtual void BeforeOnBack()
        {
        }

        internal virtual void AfterOnBack()
        {
        }


        #endregion

        /// <summary>
        /// Creation of all commands
        /// </summary>
        private void CreateCommands()
        {
            // ViewLoadedCommand shows the first page through OnLoaded, and FinishCommand runs the
            // overridable OnFinished.
            ViewLoadedCommand = new DelegateCommand(OnLoaded);
            FinishCommand = new DelegateCommand(OnFinished);
            // The view passes the current page; through the command manager WPF re-queries Next,
            // Execute and Back against its CanGoForward / CanGoBack.
            NextCommand = new DelegateCommand<object>(page => OnBaseNext(), page => !IsPageChangeRunning && (page as ISupportWizardNextCommand)?.CanGoForward != false);
            // (page as X)?.CanGoBack is null when the page is null or lacks the interface, and
            // null != false, so navigation is allowed. Only an explicit false blocks it, and the
            // same holds for CanGoForward.
            BackCommand = new DelegateCommand<object>(page => OnBaseBack(), page => (page as ISupportWizardBackCommand)?.CanGoBack != false);
        }




        #endregion
    }
}
