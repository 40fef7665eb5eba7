/*
 * User roles; Browsable(false) hides Observer, the zero value, from property grids.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract]
	public enum UserEnum
	{
		[EnumMember]
		[Browsable(false)]
		Observer,

		[EnumMember]
		Operator,

		[EnumMember]
		Engineer,

		[EnumMember]
		Administrator
	}
}
