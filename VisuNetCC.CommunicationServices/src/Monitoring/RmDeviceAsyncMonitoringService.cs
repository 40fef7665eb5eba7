/*
 * Each Poll call is one pass: it reads all devices of the loaded project, picks those to refresh
 * and starts one asynchronous refresh per picked device, returning a task that completes when all
 * of them have. Three collections under syncLock carry state between passes and messenger
 * callbacks. lastRefresh holds when each device last finished a refresh, requestedRefreshes holds
 * devices asked for by messages, and runningRefreshes keeps a device from being refreshed twice at
 * once. The messenger registrations are active from construction, before Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Messages;

namespace VisuNetCC.CommunicationServices.Monitoring
{
  /// <summary>
  /// Polls each device of the open project through its RmDeviceService once per refresh cycle of the
  /// settings, stores the state and online data it reads, and sends the changes. A device whose password
  /// was refused is not asked again until a refresh of it is requested, so a wrong password is not
  /// retried every cycle. The derived class decides when Poll runs.
  /// </summary>
  public abstract class RmDeviceAsyncMonitoringService : IRmDeviceMonitoringService
  {
    private readonly RmDeviceServiceLocator rmDeviceServiceLocator;
    private readonly IRmDeviceMonitoringServiceSettingProvider settingsProvider;
    private readonly IMessenger messenger;
    private readonly IDbProvider dbProvider;
    private readonly IDbProjectService dbProjectService;
    /// <summary>
    /// Written in RefreshDeviceAsync's finally block, also after a failure, so a failing device
    /// also waits a full cycle. It is cleared when the project changes, which makes every device
    /// due at once.
    /// </summary>
    private readonly Dictionary<int, DateTime> lastRefresh = new();
    private readonly HashSet<int> requestedRefreshes = new();
    private readonly HashSet<int> runningRefreshes = new();
    private readonly object syncLock = new();

    protected RmDeviceAsyncMonitoringService(RmDeviceServiceLocator rmDeviceServiceLocator, IRmDeviceMonitoringServiceSettingProvider settingsProvider,
      IDispatcher dispatcher, IMessenger messenger, IDbProvider dbProvider, IDbProjectService dbProjectService)
    {
      this.rmDeviceServiceLocator = rmDeviceServiceLocator;
      this.settingsProvider = settingsProvider;
      this.messenger = messenger;
      this.dbProvider = dbProvider;
      this.dbProjectService = dbProjectService;

      messenger.Register<RequestImmediateRefreshMessage>(this, m => RequestRefresh(m.DeviceId));
      messenger.Register<RequestForceInvalidPasswordCheckMessage>(this, m => RequestRefresh(m.DeviceId));
      messenger.Register<DbProjectChangedMessage>(this, m => { lock (syncLock) lastRefresh.Clear(); });
    }

    public abstract void Start();

    protected Task Poll()
    {
      // Returns a completed task rather than null, so the caller can always await the result.
      if (!dbProjectService.IsProjectLoaded || !dbProvider.IsReadyForUse)
      {
        return Task.CompletedTask;
      }

      List<DeviceModel> devices;
      try
      {
        using (var db = dbProvider.GetDb())
        {
          // Untracked copies are enough here because they are only read for the decision;
          // RefreshDeviceAsync reloads the device to write it.
          devices = db.Devices.Include(x => x.OnlineData).AsNoTracking().ToList();
        }
      }
      catch (Exception ex)
      {
        Log.Error(this, "Could not read the devices of the project.", ex);
        return Task.CompletedTask;
      }

      var cycle = TimeSpan.FromSeconds(settingsProvider.RefreshCycleTimeout);
      var refreshes = new List<Task>();
      lock (syncLock)
      {
        // High-priority devices are started first. All picked devices still start in this same
        // pass.
        foreach (var device in devices.OrderByDescending(x => x.OnlineData?.RefreshHighPriority ?? false))
        {
          if (runningRefreshes.Contains(device.Id))
          {
            continue;
          }

          // Remove both tests for a request and consumes it, so one message gives one extra
          // refresh. A request for a running device survives, because that check comes first, and
          // is served in a later pass.
          bool requested = requestedRefreshes.Remove(device.Id);
          // Example: with RefreshCycleTimeout 30 and the last refresh 20 s ago, the device is not
          // due. A device with no entry is always due.
          bool due = !lastRefresh.TryGetValue(device.Id, out var last) || DateTime.Now - last >= cycle;
          // A device with IncorrectPassword is skipped even when due; only a request brings it
          // back.
          if (!requested && (!due || device.Status == ConnectionStatus.IncorrectPassword))
          {
            continue;
          }

          runningRefreshes.Add(device.Id);
          // The refresh may run up to its first await, or to its end, on this thread while
          // syncLock is held. Monitor locks are reentrant, so its finally block can still take the
          // lock.
          refreshes.Add(RefreshDeviceAsync(device.Id));
        }
      }

      return Task.WhenAll(refreshes);
    }

    private void RequestRefresh(int deviceId)
    {
      lock (syncLock)
      {
        requestedRefreshes.Add(deviceId);
      }
    }

    private async Task RefreshDeviceAsync(int deviceId)
    {
      messenger.Send(new MonitorServiceRefreshInProgressMessage { DeviceId = deviceId, IsRefreshInProgress = true });
      try
      {
        var (status, onlineData, serviceVersion) = await rmDeviceServiceLocator.GetInstance(deviceId).GetOnlineDataAsync();

        using (var db = dbProvider.GetDb())
        {
          // Loaded with tracking so that SaveChanges writes the changes. A device deleted
          // meanwhile is skipped and no change message is sent.
          var device = db.Devices.Include(x => x.OnlineData).FirstOrDefault(x => x.Id == deviceId);
          if (device == null)
          {
            return;
          }

          device.Status = status;
          // The last online data stays when the device could not be read.
          if (onlineData != null)
          {
            device.OnlineData ??= new DeviceOnlineModel();
            device.OnlineData.OnlineData = onlineData;
            device.OnlineData.CurrentServiceVersion = serviceVersion;
          }

          db.SaveChanges();
        }

        // Sent only after a successful save.
        messenger.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.OnlineDataChanged, true));
      }
      catch (Exception ex)
      {
        Log.Error(this, $"Could not refresh device {deviceId}.", ex);
      }
      finally
      {
        lock (syncLock)
        {
          lastRefresh[deviceId] = DateTime.Now;
          runningRefreshes.Remove(deviceId);
        }

        // Sent from finally, so the in-progress flag is also cleared after a caught exception or
        // an early return.
        messenger.Send(new MonitorServiceRefreshInProgressMessage { DeviceId = deviceId, IsRefreshInProgress = false });
      }
    }
  }
}
