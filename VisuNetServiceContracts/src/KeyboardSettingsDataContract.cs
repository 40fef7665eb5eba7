/*
 * Keyboard settings for the shell: repeat delay and rate, cursor blink rate and toggle, and
 * whether to apply them when the shell starts. The two input language members are obsolete but
 * still serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class KeyboardSettingsDataContract : IExtensibleDataObject
    {
        /// <summary>
        /// Obsolete since Protocol Revision 2.3, use <see cref="MultiInputLanguage"/>.
        /// </summary>
        [DataMember]
        [Obsolete]
        public List<string> AvailableInputLanguages { get; set; }

        /// <summary>
        /// Obsolete since Protocol Revision 2.3, use <see cref="MultiInputLanguage"/>.
        /// </summary>
        [DataMember]
        [Obsolete]
        public string CurrentInputLanguage { get; set; }

        /// <summary>
        /// Plain int values with no range check in this class.
        /// </summary>
        [DataMember]
        public int RepeatDelay { get; set; }

        [DataMember]
        public int RepeatRate { get; set; }

        [DataMember]
        public int CursorBlinkRate { get; set; }

        [DataMember]
        public bool EnableCursorBlink { get; set; }

        /// <summary>
        /// Defaults to true only for objects built with new; a deserialized message without this
        /// member gives false.
        /// </summary>
        [DataMember]
        public bool LoadSettingsOnShellStart { get; set; } = true;

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
