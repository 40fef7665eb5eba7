/*
 * Reasons a maintenance-mode request can fail. EnumMember makes the serializer write the member
 * names, so renaming a member changes the wire value.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract]
	public enum EnterMaintenanceModeFailedReasonCode : int
	{
		[EnumMember]
		OperatorOverrode = 0,

		[EnumMember]
		IncorrectPassword = 1,

		[EnumMember]
		AlreadyInMaintenanceMode = 2,

		[EnumMember]
		EnteringTookTooLong = 3,

		[EnumMember]
		UnknownError = 4
	}
}
