/*
 * A data contract whose only public member is ExtensionData, which holds members sent by a peer
 * and returns them when the object is serialized again.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
	[DataContract]
	public class WindowInformation : IExtensibleDataObject
	{
		private String Title { get; set; }
		private IntPtr Handle { get; set; }
		private Boolean IsProfile { get; set; }
		private String ProfileType { get; set; }

		#region IExtensibleDataObject Members

		[XmlIgnore]
		public ExtensionDataObject ExtensionData { get; set; }

		#endregion
	}
}
