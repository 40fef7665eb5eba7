/*
 * Value-type flags for whether mouse, keyboard and touch input are enabled locally. A default
 * instance has all three false.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/VisuNetCC4.Shared.DataTypes")]
   // ReSharper disable once InconsistentNaming
   public struct LocalInputState
   {
      [DataMember]
      public bool MouseEnabled { get; set; }

      [DataMember]
      public bool KeyboardEnabled { get; set; }

      [DataMember]
      public bool TouchEnabled { get; set; }
   }
}
