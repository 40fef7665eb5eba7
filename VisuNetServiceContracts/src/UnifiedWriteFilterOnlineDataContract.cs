/*
 * Live state of a unified write filter: whether it is installed and enabled now and for the next
 * session, its warning and critical thresholds, its size, available space and consumption. All the
 * figures are unsigned, so negative values cannot be represented.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract(Namespace = "")]
   public class UnifiedWriteFilterOnlineDataContract : IExtensibleDataObject
   {
      /// <summary>
      /// Needed alongside the full constructor, because declaring that constructor removes the
      /// implicit parameterless one that object initializers and XmlSerializer rely on.
      /// </summary>
      public UnifiedWriteFilterOnlineDataContract()
      {
         
      }

      /// <summary>
      /// Copies the eight arguments one to one. Their order matches the properties below, and since
      /// five of them are uint, swapping two still compiles.
      /// </summary>
      public UnifiedWriteFilterOnlineDataContract(bool isInstalled, bool isEnabledCurrentSession, bool isEnabledNextSession, uint warningThreshold, uint criticalThreshold, uint size, uint availableSpace, uint consumption)
      {
         IsInstalled = isInstalled;
         IsEnabledCurrentSession = isEnabledCurrentSession;
         IsEnabledNextSession = isEnabledNextSession;
         WarningThreshold = warningThreshold;
         CriticalThreshold = criticalThreshold;
         Size = size;
         AvailableSpace = availableSpace;
         Consumption = consumption;
      }

      [DataMember]
      public bool IsInstalled { get; set; }

      [DataMember]
      public bool IsEnabledCurrentSession { get; set; }

      [DataMember]
      public bool IsEnabledNextSession { get; set; }

      [DataMember]
      public UInt32 WarningThreshold { get; set; }

      [DataMember]
      public UInt32 CriticalThreshold { get; set; }

      [DataMember]
      public UInt32 Size { get; set; }

      [DataMember]
      public UInt32 AvailableSpace { get; set; }

      [DataMember]
      public UInt32 Consumption { get; set; }

      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
