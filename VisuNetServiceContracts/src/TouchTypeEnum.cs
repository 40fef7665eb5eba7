/*
 * Obsolete touch controller types, still a data contract; None is the last member, so zero maps to
 * ELO.
 */
using System;
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
	[Obsolete("Don't use this anymore")]
	public enum TouchTypeEnum
	{
		[EnumMember]
		ELO,
		[EnumMember]
		TSHARC,
		[EnumMember]
		None
	}

}
