/*
 * Receives status updates that the maintenance service pushes over a duplex channel and re-raises
 * each one as an UpdateStatusChanged event carrying the message and the close and error flags.
 */
using System;
using System.ServiceModel;
using VisuNetCC.Infrastructure;
using VisuNetServiceContracts;

namespace VisuNetCC.ServiceClient
{
  /// <summary>
  /// Reentrant lets these callbacks be dispatched while the client is still waiting on its own
  /// outgoing call to the service.
  /// </summary>
  [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Reentrant)]

  public class RMShell4MaintenanceServiceCallback : IRMShell4MaintenanceServiceCallback
  {
    public void OnUpdateStatusChanged(string message, bool enableClose = false, bool isError = false)
    {
      Log.Debug(this, "OnUpdateStatusChanged");
      if (this.UpdateStatusChanged != null)
      {
        this.UpdateStatusChanged?.Invoke(this, new UpdateStatusChangedEventArgs()
        {
          EnableClose = enableClose,
          IsError = isError,
          Message = message
        });
      }

      return;
    }

    public event EventHandler<UpdateStatusChangedEventArgs> UpdateStatusChanged;
  }
}
