using System;
using System.Runtime.Serialization;

namespace VisuNetServiceContracts.DataTypes {
  /// <summary>
  /// One line of the device's own log as its service sends it.
  /// </summary>
  [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
  public class LogEntryItemCC : IExtensibleDataObject {
    /// <summary>
    /// The contract namespace above must match the sender's, or these members are not read.
    /// </summary>
    [DataMember] public DateTime Timestamp { get; set; }
    [DataMember] public string Level { get; set; }
    [DataMember] public string Logger { get; set; }
    [DataMember] public string Message { get; set; }
    [DataMember] public string Exception { get; set; }
    [DataMember] public string Application { get; set; }
    [DataMember] public string Domain { get; set; }
    [DataMember] public string Thread { get; set; }
    [DataMember] public string Username { get; set; }

    /// <summary>
    /// Keeps members the sender adds that this class lacks, so they survive being sent on.
    /// </summary>
    public ExtensionDataObject ExtensionData { get; set; }
  }
}
