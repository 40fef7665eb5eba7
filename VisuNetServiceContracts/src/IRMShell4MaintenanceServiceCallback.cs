/*
 * Client-side callback for update status; only the one-way OnUpdateStatusChanged goes over the
 * wire, and the event stays local.
 */
using System;
using System.ServiceModel;

namespace VisuNetServiceContracts
{
	[ServiceContract]
	public interface IRMShell4MaintenanceServiceCallback
	{
		#region properties

		event EventHandler<UpdateStatusChangedEventArgs> UpdateStatusChanged;

		#endregion

		#region public methods

		[OperationContract(IsOneWay = true)]
		void OnUpdateStatusChanged(string message, bool enableClose = false, bool isError = false);

		#endregion
	}
}
