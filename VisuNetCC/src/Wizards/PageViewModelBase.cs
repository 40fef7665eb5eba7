/*
 * Base view model for wizard pages hosted by a WizardViewModel parent. The view's Loaded and
 * Unloaded commands run OnLoadedBase and OnUnloadedBase. Loading subscribes the page to the
 * parent's internal Next and Back events, shows the wait indicator and runs the async and sync
 * load hooks. Unloading unsubscribes, runs the unload hooks and ends the parent's page change.
 * Subclasses override the hooks and the OnInternalNext/OnInternalBack handlers. The button model
 * arrives through ISupportParameter when the WizardService navigates to the page.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using VisuNetCC.Infrastructure;
using VisuNetCC.Wizards.General.Models;

namespace VisuNetCC.Wizards
{
    /// <summary>
    /// Base class for pages within wizards
    /// </summary>
    public class PageViewModelBase : ViewModelBase, ISupportParameter
    {
        /// <summary>
        /// Resolved from the DevExpress service container on every access.
        /// </summary>
        protected IWizardService WizardService
        {
            get { return GetService<IWizardService>(); }
        }

        protected WizardViewModel Parent
        {
            // The as-cast yields null when the parent view model is not a WizardViewModel.
            get { return ((ISupportParentViewModel)this).ParentViewModel as WizardViewModel; }
        }

        public PageViewModelBase()
        {
            // Both commands can always execute and just forward to the base load and unload
            // routines.
            LoadedCommand = new AsyncCommand(OnLoadedBase, () => true);
            UnloadedCommand = new AsyncCommand(OnUnloadedBase, () => true);
        }

        public ICommand LoadedCommand { get; set; }

        public ICommand UnloadedCommand { get; set; }

        public async Task OnLoadedBase()
        {
            Log.Debug(this, $"OnLoadedBase() enter. - {Parent.IsPageChangeRunning}");

            try
            {
                Parent.IsWaitIndicatorVisible = true;

                // While subscribed, the page's handlers run whenever the parent moves Next or
                // Back. That happens before the parent changes its page index.
                Parent.OnInternalNext += OnInternalNext;
                Parent.OnInternalBack += OnInternalBack;

                // The async hook is awaited first, then the synchronous OnLoaded runs. The wait
                // indicator is cleared after both finish, or when loading fails.
                await OnLoadedAsync();
                OnLoaded();

                Parent.IsWaitIndicatorVisible = false;

                Log.Debug(this, $"OnLoadedBase() leave. - {Parent.IsPageChangeRunning}");
            }
            catch (Exception e)
            {
                Log.Error(this, "Error on loading a wizard page.", e);
                // Failures are logged and swallowed, so the wait indicator does not stay on after
                // an exception.
                Parent.IsWaitIndicatorVisible = false;
            }
        }

        /// <summary>
        /// OnLoaded()
        /// </summary>
        public virtual void OnLoaded()
        {
        }

        /// <summary>
        /// OnLoadedAsync() used asynchronously to OnLoaded()
        /// </summary>
        protected virtual async Task OnLoadedAsync()
        {
            // Default does nothing; overriding pages put their awaited loading work here.
            await Task.CompletedTask;
        }

        public async Task OnUnloadedBase()
        {
            Log.Debug(this, $"OnUnLoadedBase() enter. - {Parent.IsPageChangeRunning}");

            try
            {
                // Unsubscribed first, so a page that has left no longer reacts to the parent's
                // navigation events.
                Parent.OnInternalNext -= OnInternalNext;
                Parent.OnInternalBack -= OnInternalBack;

                await OnUnloadedAsync();
                OnUnloaded();

                // Ends the page change that OnBaseNext or OnBaseBack started. The parent's Next
                // command accepts navigation again once this is false.
                Parent.IsPageChangeRunning = false;

                Log.Debug(this, $"OnUnLoadedBase() leave. - {Parent.IsPageChangeRunning}");
            }
            catch (Exception e)
            {
                Log.Error(this, "Error on unloading a wizard page.", e);
            }
        }

        /// <summary>
        /// OnUnloadedAsync() used asynchronously to OnUnloaded()
        /// </summary>
        protected virtual async Task OnUnloadedAsync()
        {
            await Task.CompletedTask;
        }

        public virtual void OnUnloaded()
        {
        }

        /// <summary>
        /// Empty by default. A page overrides it to act while it is still the current page, before
        /// the parent moves forward.
        /// </summary>
        public virtual void OnInternalNext(object sender, EventArgs eventArgs)
        {
        }

        public virtual void OnInternalBack(object sender, EventArgs eventArgs)
        {
        }

        /// <summary>
        /// holds button informations
        /// </summary>
        public virtual PageButtonModel PageButtonModel { get; protected set; }

        /// <summary>
        /// Used by the WizardService to set the PageButtonModel.
        /// </summary>
        object ISupportParameter.Parameter
        {
            get { return PageButtonModel; }
            // An explicit cast: null gives a null model, and any other type throws
            // InvalidCastException.
            set { PageButtonModel = (PageButtonModel)value; }
        }

        /// <summary>
        /// Shorthands
        /// </summary>
        public bool ShowBackButton { get; set; }
        public bool ShowNextButton { get; set; }
        public bool ShowExecuteButton { get; set; }
        public bool ShowCancelButton { get; set; }
        public bool ShowFinishButton { get; set; }

        /// <summary>
        /// Helper method for data binding. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oldValue"></param>
        /// <param name="value"></param>
        /// <param name="changedCallback"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected bool SetProperty<T>(T oldValue, T value, Action<T> changedCallback, [CallerMemberName] string propertyName = null)
        {
            // object.Equals also handles nulls. For example, old 3 and new 3 return false with no
            // callback and no notification, while old null and new 5 call changedCallback(5) and
            // raise the change. The caller's property name is filled in by CallerMemberName.
            if (object.Equals(oldValue, value)) return false;

            changedCallback(value);
            RaisePropertiesChanged(propertyName);
            return true;
        }
    }
}
