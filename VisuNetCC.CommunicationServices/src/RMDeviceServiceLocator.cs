/*
 * Keeps one RmDeviceService per device id, created on first request and returned to every later
 * caller for that id. One lock guards the dictionary for both lookups and cleanup. When a
 * DbProjectChangedMessage arrives, services whose ids are no longer in the database's device list
 * are disposed and removed. If the database cannot be read, every cached service is dropped.
 * Dispose only unregisters the message handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.CommunicationServices
{
  public class RmDeviceServiceLocator : IDisposable
  {
    private readonly IMessenger messenger;
    private readonly IDbProvider dbProvider;
    private readonly Dictionary<int, RmDeviceService> deviceServiceInstances;
    private readonly object syncLock = new();

    public RmDeviceServiceLocator(IMessenger messenger, IDbProvider dbProvider)
    {
      this.messenger = messenger;
      this.dbProvider = dbProvider;
      deviceServiceInstances = new Dictionary<int, RmDeviceService>();
      messenger.Register<DbProjectChangedMessage>(this, ClearUnnecessaryServices);
    }

    public virtual RmDeviceService GetInstance(int deviceId)
    {
      lock (syncLock)
      {
        if (!deviceServiceInstances.ContainsKey(deviceId))
        {
          deviceServiceInstances[deviceId] = new RmDeviceService(deviceId, messenger);
        }

        return deviceServiceInstances[deviceId];
      }
    }

    private void ClearUnnecessaryServices(DbProjectChangedMessage dbProjectChangedMessage)
    {
      lock (syncLock)
      {
        // If the provider is not ready, nothing is removed and the cache stays as it is.
        if (!dbProvider.IsReadyForUse)
        {
          Log.Error(this, "Tried to access db but the dbprovider is not ready.");
          return;
        }

        List<int> allDeviceIds;
        List<int> toBeRemovedIds = new();
        try
        {
          using var db = dbProvider.GetDb();
          allDeviceIds = db.Devices.Select(x => x.Id).ToList();
        
          toBeRemovedIds = deviceServiceInstances.Keys.Where(deviceId => !allDeviceIds.Contains(deviceId)).ToList();
        }
        catch (Exception ex)
        {
          Log.Error(this, "Could not access db. Remove all device instances.", ex);
          toBeRemovedIds = deviceServiceInstances.Keys.ToList();
        }

        // Each service is disposed before its entry is dropped, so a later GetInstance for that id
        // builds a fresh one.
        foreach (int toBeRemovedId in toBeRemovedIds)
        {
          deviceServiceInstances[toBeRemovedId].Dispose();
          deviceServiceInstances.Remove(toBeRemovedId);
        }
      }
    }

    public void Dispose()
    {
      messenger?.Unregister<DbProjectChangedMessage>(this, ClearUnnecessaryServices);
    }
  }
}
