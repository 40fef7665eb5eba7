/*
 * States the maintenance-mode service reports, with entering and leaving states and an AskUser
 * state; Normal is the zero default.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
	public enum MaintenanceModeServiceState
	{
		[EnumMember]
		Normal,
		[EnumMember]
		EnteringMaintenanceMode,
		[EnumMember]
		MaintenanceMode,
		[EnumMember]
		AskUser,
		[EnumMember]
		LeavingMaintenanceMode
	}
}
