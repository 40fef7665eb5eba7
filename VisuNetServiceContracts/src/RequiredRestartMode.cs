/*
 * Restart levels from none up to device; SetRMShellInformationAsync defaults to NoRestartRequired.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract]
	public enum RequiredRestartMode
	{
		[EnumMember]
		NoRestartRequired,
		[EnumMember]
		ServiceRestartRequired,
		[EnumMember]
		ShellRestartRequired,
		[EnumMember]
		DeviceRestartRequired
	}
}
