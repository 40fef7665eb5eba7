/*
 * Snapshot of CPU load, available and total RAM, and available and total space on the Windows
 * partition. The memory and disk figures are Int64, so they can exceed the Int32 range.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts.DataContracts
{
   [DataContract]
   public class PerformanceDataContract : IExtensibleDataObject
   {
      [DataMember]
      public Int32 CPUPercentage { get; set; }
      [DataMember]
      public Int64 RAMAvailable { get; set; }
      [DataMember]
      public Int64 RAMTotal { get; set; }
      [DataMember]
      public Int64 WindowsPartitionAvailable { get; set; }
      [DataMember]
      public Int64 WindowsPartitionTotal { get; set; }


      #region IExtensibleDataObject Members

      /// <summary>
      /// Holds members from a sender that this type lacks, so they survive
      /// deserialize-then-serialize. XmlIgnore keeps XmlSerializer from touching it.
      /// </summary>
      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
