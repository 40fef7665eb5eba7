using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    /// <summary>
    /// Mouse settings for the terminal. Int fields arrive as whatever the sender put in; this
    /// contract applies no range checks.
    /// </summary>
    [DataContract]
    public class MouseSettingsDataContracts : IExtensibleDataObject
    {
        /// <summary>
        /// Gets or sets the cursor speed
        /// </summary>
        /// <remarks>
        /// Default is 10
        /// </remarks>
        [DataMember]
        public int CursorSpeed { get; set; }

        /// <summary>
        /// Gets or sets the double click time.
        /// </summary>
        [DataMember]
        public int DoubleClickTime { get; set; }

        /// <summary>
        /// Gets or sets whether the primary and second mouse buttons are swapped
        /// </summary>
        [DataMember]
        public bool IsSwapRightLeftButtonsEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether mouse vanish is turned on
        /// </summary>
        /// <remarks>
        /// Introduced in protocol revision 1.
        /// </remarks>
        [DataMember]
        public bool IsVanishEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether mouse sonar is turned on
        /// </summary>
        /// <remarks>
        /// Introduced in protocol revision 1.
        /// </remarks>
        [DataMember]
        public bool IsSonarEnabled { get; set; }

        /// <summary>
        /// This remains a data member so older peers still receive the element, even though newer
        /// shells no longer use it.
        /// </summary>
        [Obsolete("Obsolete since Shell Version 5.0 and Protocol Revision 2.0")]
        [DataMember]
        public bool IsUsbEnhancementEnabled { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The true default applies only to instances created with new. Deserialization without
        /// this element gives false.
        /// </summary>
        [DataMember]
        public bool LoadSettingsOnShellStart { get; set; } = true;
    }
}
