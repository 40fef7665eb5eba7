/*
 * Flags enum that packs feature bits above the low byte and an error code inside ErrorMask 0xFF,
 * so a state is read by masking. Complete states are sums of masks: ProDemo 0x8B00 = DemoMask
 * 0x8000 + DesktopSharingMask 0x800 + ProMask 0x200 + BasicMask 0x100, and Basic 0x900 = 0x800 +
 * 0x100.
 */
using System;
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
	[Flags]
	public enum LicenseInfoEnum : uint
	{
		#region Enumeration member

		#region error messages

		/// <summary>
		/// Each error value is Basic 0x900 plus a code in the low byte, so Duplicated 0x905 &amp;
		/// ErrorMask gives 5 and still carries the Basic feature bits.
		/// </summary>
		[EnumMember]
		Invalid = 0x901,

		[EnumMember]
		WrongGeneratorVersion = 0x902,

		[EnumMember]
		WrongLicenseNumber = 0x903,

		[EnumMember]
		WrongShellVersion = 0x904,

		[EnumMember]
		Duplicated = 0x905,

		#endregion

		#region complete license states
		/// <summary>
		/// No license: no error code and no feature bit.
		/// </summary>
		[EnumMember]
		None = 0,

		[EnumMember]
		Basic = 0x900,

		[EnumMember]
		Professional = 0xB00,

		[EnumMember]
		ProDemo = 0x8B00,

		[EnumMember]
		CC = 0xD00,

		[EnumMember]
		CCDemo = 0x8D00,

		[EnumMember]
		DRDC = 0x1900,

		[EnumMember]
		DRDCDemo = 0x9900,

		[EnumMember]
		Development = 0xFF00,

		#endregion

		#region masks

		[EnumMember]
		ErrorMask = 0xFF,

		[EnumMember]
		BasicMask = 0x100,

		[EnumMember]
		ProMask = 0x200,

		[EnumMember]
		CCMask = 0x400,

		[EnumMember]
		DesktopSharingMask = 0x800,

		[EnumMember]
		DemoMask = 0x8000,

        [EnumMember]
        DRDCMask = 0x1000

		#endregion

		#endregion
	}

}
