/*
 * Tracks whether the open project has unsaved changes by listening for database change messages.
 * The constructor resolves the messenger and subscribes one handler per message type. Each handler
 * decides dirty or clean and passes that to SetIsProjectDirty, which sends
 * IsProjectDirtyChangedMessage only when the flag actually flips. Dispose removes the same
 * subscriptions.
 */
using DevExpress.Mvvm;
using System;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Messages;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Views.Main
{
    public class MainWindowIsDirtyCollector : IDisposable
    {
        private readonly IMessenger messenger;

        /// <summary>
        /// The messenger is resolved before RegisterMessages runs because registration uses it; if
        /// none is resolved, no handlers are registered.
        /// </summary>
        public MainWindowIsDirtyCollector()
        {
            messenger = IoC.Instance.Get<IMessenger>();
            RegisterMessages();
        }

        /// <summary>
        /// Assigning this property directly sends no change message; only SetIsProjectDirty
        /// notifies listeners.
        /// </summary>
        public bool IsProjectDirty { get; set; }

        /// <summary>
        /// Clears the flag and notifies only if it was set.
        /// </summary>
        public void ResetIsProjectDirty()
        {
            SetIsProjectDirty(false);
        }

        #region Messenger

        private void RegisterMessages()
        {
            messenger?.Register<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            messenger?.Register<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            messenger?.Register<DbDeviceDynamicGroupChangedMessage>(this, OnDeviceDynamicGroupChangedMessage);
            messenger?.Register<DbDeviceGroupChangedMessage>(this, OnDeviceGroupChangedMessage);
            messenger?.Register<DbUserChangedMessage>(this, OnUserChangedMessage);
            messenger?.Register<DbUserGroupChangedMessage>(this, OnUserGroupChangedMessage);
            messenger?.Register<DbCredentialChangedMessage>(this, OnCredentialChangedMessage);
        }

        /// <summary>
        /// Passes the same handler method groups used in RegisterMessages so each subscription is
        /// matched and removed.
        /// </summary>
        private void UnregisterMessages()
        {
            messenger?.Unregister<DbProjectChangedMessage>(this, OnProjectLoadedMessage);
            messenger?.Unregister<DbDeviceChangedMessage>(this, OnDeviceChangedMessage);
            messenger?.Unregister<DbDeviceDynamicGroupChangedMessage>(this, OnDeviceDynamicGroupChangedMessage);
            messenger?.Unregister<DbDeviceGroupChangedMessage>(this, OnDeviceGroupChangedMessage);
            messenger?.Unregister<DbUserChangedMessage>(this, OnUserChangedMessage);
            messenger?.Unregister<DbUserGroupChangedMessage>(this, OnUserGroupChangedMessage);
            messenger?.Unregister<DbCredentialChangedMessage>(this, OnCredentialChangedMessage);
        }

        private void OnDeviceGroupChangedMessage(DbDeviceGroupChangedMessage obj)
        {
            SetIsProjectDirty(true);
        }

        private void OnDeviceDynamicGroupChangedMessage(DbDeviceDynamicGroupChangedMessage obj)
        {
            SetIsProjectDirty(true);
        }

        private void OnCredentialChangedMessage(DbCredentialChangedMessage obj)
        {
            SetIsProjectDirty(true);
        }

        private void OnUserGroupChangedMessage(DbUserGroupChangedMessage obj)
        {
            SetIsProjectDirty(true);
        }

        private void OnUserChangedMessage(DbUserChangedMessage obj)
        {
            SetIsProjectDirty(true);
        }

        private void OnDeviceChangedMessage(DbDeviceChangedMessage obj)
        {
            // A device message marked as changing only online data leaves the flag untouched; any
            // other device change marks the project dirty.
            if (obj.OnlyOnlineDataChanged) return;

            SetIsProjectDirty(true);
        }

        /// <summary>
        /// Saved and Loaded both leave the project clean; every other change type marks it dirty.
        /// </summary>
        private void OnProjectLoadedMessage(DbProjectChangedMessage obj)
        {
            // neuen Status immer auf nicht geändert setzen, weil die Liste neu geladen ist.
            if (obj.ProjectChangeType == ProjectChangeType.Saved)
            {
                SetIsProjectDirty(false);
                return;
            }

            if (obj.ProjectChangeType == ProjectChangeType.Loaded)
            {
                SetIsProjectDirty(false);
                return;
            }

            SetIsProjectDirty(true);
        }

        private void SetIsProjectDirty(bool isProjectDirty)
        {
            // Example: with the flag already true, a second user change returns here, so listeners
            // get one message per transition rather than one per change.
            if (IsProjectDirty == isProjectDirty) return;
            IsProjectDirty = isProjectDirty;
            messenger.Send(new IsProjectDirtyChangedMessage());
        }

        #endregion

        /// <summary>
        /// After this, later database messages no longer change the flag or send notifications.
        /// </summary>
        public void Dispose()
        {
            UnregisterMessages();
        }
    }
}
