/*
 * Finds devices on the network in two ways and exposes the announcement service events through one
 * shared instance. FindServicesAsync runs a UDP discovery probe for a service type, reports each
 * endpoint as it answers, and returns the final set once the timeout elapses or the caller
 * cancels. FindServicesViaIPScanAsync walks the last octet of an IPv4 base address in batches of
 * ten. For each address it first tests a TCP connection to port 8023, then requests metadata from
 * the mex endpoint there, and reports each address that passes both. Announcement start and stop
 * calls share one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.Threading;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure;
using VisuNetCC.ServiceClient;

namespace VisuNetCC.CommunicationServices.Services
{
  public class RMShellService
  {
    /// <summary>
    /// Lazy builds the single instance on first access to Instance, and the private constructor
    /// keeps code outside the class from creating others.
    /// </summary>
    private static readonly Lazy<RMShellService> lazy = new(() => new RMShellService());

    public static RMShellService Instance => lazy.Value;
    
    private readonly object syncRoot = new();

    private RMShellService()
    {
    }

    public async Task<EndpointAddress[]> FindServicesAsync(Type serviceType, TimeSpan timeout,
      Action<EndpointAddress> foundDevices, CancellationToken cancelToken)
    {
      EndpointAddress[] result = Array.Empty<EndpointAddress>();
      // This source is canceled by the timeout or by the caller's token and only ends the wait
      // below; the discovery itself is stopped in the finally block.
      var internalCancelTokenSource = new CancellationTokenSource(timeout);

      DiscoveryClient discoveryClient =
        new(new UdpDiscoveryEndpoint());

      object userState = new();

      try
      {
        // On caller cancellation the result is reset to empty, so a canceled search returns no
        // addresses even if some were already passed to foundDevices.
        cancelToken.Register(() =>
        {
          try
          {
            discoveryClient?.CancelAsync(userState);
            result = Array.Empty<EndpointAddress>();
            internalCancelTokenSource.Cancel();
          }
          catch (Exception e)
          {
            Log.Error(this, "Exception in Cancel FindServicesAsync", e);
          }
        });

        // foundDevices is called for each answering endpoint as it arrives; an exception from the
        // callback is logged and the search goes on.
        discoveryClient.FindProgressChanged += (s, e) =>
        {
          try
          {
            foundDevices(e.EndpointDiscoveryMetadata.Address);
          }
          catch (Exception err)
          {
            Log.Error(this, "Exception in FindProgressChanged", err);
          }
        };

        discoveryClient.FindCompleted += (s, e) =>
        {
          try
          {
            // if the operation is not cancelled and at least one answer was received,
            // the result will be set to these addresses
            if (!e.Cancelled && e.Result.Endpoints.Count > 0)
            {
              EndpointAddress[] ip = e.Result.Endpoints.Select(x => x.Address).ToArray();
              result = ip;
            }
          }
          catch (Exception err)
          {
            Log.Error(this,"Exception in FindCompleted", err);
          }
        };


        // The probe is given the same span as the delay below.
        FindCriteria findCriteria = new(serviceType)
        {
          Duration = timeout
        };

        discoveryClient.FindAsync(findCriteria, userState);

        try
        {
          // The method waits out the full timeout instead of returning on FindCompleted;
          // cancellation ends the wait early and is logged, not thrown.
          await Task.Delay(timeout, internalCancelTokenSource.Token);
        }
        catch (OperationCanceledException operationCanceledException)
        {
          Log.Info(this, "FindServicesAsync canceled.", operationCanceledException);
        }

        return result;
      }
      catch (Exception e)
      {
        Log.Error(this, "Error in FindServicesAsync",e);
      }
      finally
      {
        // Runs on every exit path, cancelling any probe still running and closing the client.
        discoveryClient?.CancelAsync(userState);
        discoveryClient?.Close();
        internalCancelTokenSource?.Dispose();
      }


      // Reached only when something above throws; the result then holds whatever was set before
      // the failure.
      return result;
    }

    public async Task FindServicesViaIPScanAsync(string ipBase, int startIP, int stopIP, TimeSpan timeout,
      Action<string> foundDevices, Action<string> currentSearchRange, CancellationToken cancellationToken)
    {
      List<Task> taskList = new List<Task>();

      string[] ipSplit = ipBase.Split('.');
      if (ipSplit.Length < 4)
      {
        Log.Error(this, "Invalid base ip address format: " + ipBase);
        throw new ArgumentException("Invalid base ip address format. " + ipBase, nameof(ipBase));
      }


      int maxParallel = 10;
      int currentNumberOfParallelTasks = 0;
      int currentSearchMin = -1;
      int currentSearchMax = -1;

      // Cancellation is checked once per address; returning here skips waiting on tasks already
      // started in the current batch.
      for (int currentIP = startIP; currentIP <= stopIP; currentIP++)
      {
        if (cancellationToken.IsCancellationRequested)
        {
          return;
        }

        if (currentSearchMin == -1)
        {
          currentSearchMin = currentIP;
        }

        currentSearchMax = currentIP;

        string ip = $"{ipSplit[0]}.{ipSplit[1]}.{ipSplit[2]}.{currentIP}";
        // The metadata request is made only after the TCP connect succeeds; any exception,
        // including cancellation from the waits, is logged and the address counts as not found.
        var task =
          Task.Run(() =>
          {
            try
            {
              if (!IsTCPClientSuccessful(ip, timeout, cancellationToken))
              {
                return;
              }
              if (IsGetMexDataSuccessful(ip, timeout, cancellationToken))
              {
                foundDevices(ip);
              }
            }
            catch (Exception e)
            {
              Log.Error(this,"Could not find device on ip " + ip, e);
            }
          }, cancellationToken);

        currentNumberOfParallelTasks++;
        taskList.Add(task);
        // After ten tasks the range is reported, then the batch is awaited and the counters reset,
        // e.g. startIP 1 reports 1-10, then 11-20.
        if (currentNumberOfParallelTasks >= maxParallel)
        {
          currentSearchRange($"{currentSearchMin}-{currentSearchMax}");

          await RunListWithTask(taskList, cancellationToken);
          currentSearchMin = -1;
          currentSearchMax = -1;
          currentNumberOfParallelTasks = 0;
          taskList.Clear();
        }
      }

      // The last partial batch is awaited, but its range is not passed to currentSearchRange.
      await RunListWithTask(taskList, cancellationToken);
    }

    private bool IsGetMexDataSuccessful(string ip, TimeSpan timeout, CancellationToken cancellationToken)
    {
      // The binding uses no security and sets every timeout to the same value as the operation
      // timeout.
      EndpointAddress endpointAddress = new(VisuNetCCClient.GetServiceAddress(ip, 8023).Append("mex"));
      MetadataExchangeClient exchangeClient = new(new NetTcpBinding(SecurityMode.None)
      {
        MaxReceivedMessageSize = 10000000L, SendTimeout = timeout,
        ReceiveTimeout = timeout, CloseTimeout = timeout, OpenTimeout = timeout
      });
      exchangeClient.OperationTimeout = timeout;
      var result = exchangeClient.GetMetadataAsync(endpointAddress);
      // A faulted metadata request makes the Result access throw, which the calling task logs as
      // not found.
      result.Wait((int) timeout.TotalMilliseconds, cancellationToken);

      if (result?.Result == null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Connected is read straight after the bounded Wait, so a connect still pending when the
    /// timeout ends counts as a failure; a canceled token makes Wait throw instead.
    /// </summary>
    private bool IsTCPClientSuccessful(string ip, TimeSpan timeout, CancellationToken cancellationToken)
    {
      using TcpClient tcpClient = new TcpClient()
      {
        ReceiveTimeout = (int)timeout.TotalMilliseconds,
        SendTimeout = (int)timeout.TotalMilliseconds
      };

      var conn = tcpClient.ConnectAsync(ip, 8023);
      conn.Wait((int)timeout.TotalMilliseconds, cancellationToken);

      return tcpClient.Connected;
    }

    /// <summary>
    /// WaitAll runs on a pool thread so the token can end the wait before all probes finish;
    /// OperationCanceledException is logged at debug level from either layer and not rethrown,
    /// while other exceptions reach the caller.
    /// </summary>
    private async Task RunListWithTask(List<Task> taskList, CancellationToken cancellationToken)
    {
      try
      {
        await Task.Run(() =>
        {
          try
          {
            Task.WaitAll(taskList.ToArray(), cancellationToken);
          }
          catch (OperationCanceledException e)
          {
            Log.Debug(this, "Operation was canceled. Internal",e);
          }
        });
      }
      catch (OperationCanceledException e)
      {
        Log.Debug(this, "Operation was canceled. External",e);
      }
    }

    /// <summary>
    /// Both events pass subscriptions straight to the announcement service, so handlers are held
    /// there and not in this class.
    /// </summary>
    public event EventHandler<AnnouncementEventArgs> OnlineAnnouncementReceived
    {
      add => VisuNetCCClient.AnnouncementService.OnlineAnnouncementReceived += value;
      remove => VisuNetCCClient.AnnouncementService.OnlineAnnouncementReceived -= value;
    }

    public event EventHandler<AnnouncementEventArgs> OffineAnnouncementReceived
    {
      add => VisuNetCCClient.AnnouncementService.OfflineAnnouncementReceived += value;
      remove => VisuNetCCClient.AnnouncementService.OfflineAnnouncementReceived -= value;
    }

    public void StartAnnouncement()
    {
      // The lock keeps start and stop calls from different threads from overlapping.
      lock (syncRoot)
      {
        VisuNetCCClient.StartAnnouncementService();
      }
    }

    public void StopAnnouncement()
    {
      lock (syncRoot)
      {
        VisuNetCCClient.StopAnnouncementService();
      }
    }
  }
}
