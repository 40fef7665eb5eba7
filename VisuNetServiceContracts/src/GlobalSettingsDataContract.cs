/*
 * Holds device-wide shell settings: power button actions, on-screen keyboard behaviour,
 * touchscreen and RFID reader selection with lists of available types, and a group of Previs
 * values. Obsolete members keep their DataMember, so they are still serialized. Under
 * DataContractSerializer, members without Order are written first in alphabetical order. The
 * nullable members with Order 16 to 22 follow in ascending order.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class GlobalSettingsDataContract : IExtensibleDataObject
    {
        [DataMember]
        public bool EnablePowerButtonRestart { get; set; }

        [DataMember]
        public bool EnablePowerButtonShutdown { get; set; }

        [DataMember]
        public bool EnablePowerButtonPowerOffDisplay { get; set; }

        [DataMember]
        public bool OskOpenAtStartup { get; set; }

        /// <summary>
        /// Obsolete since Protocol Revision 1.1, use <see cref="SelectedTouchScreenView"/>.
        /// </summary>
        [DataMember]
        [Obsolete("Obsolete since Protocol Revision 1.1")]
        public TouchTypeEnum SelectedTouchScreen { get; set; }

        /// <summary>
        /// Although it is marked obsolete, it is still a DataMember, so it stays in the serialized
        /// data.
        /// </summary>
        [DataMember]
        [Obsolete("Obsolete since Protocol Revision 1.2")]
        public bool EnableLoggingSettings { get; set; }

        /// <summary>
        /// A double, so fractional minutes are possible; for example, 0.5 means thirty seconds.
        /// </summary>
        [DataMember]
        public double PrevisTimeoutMinutes { get; set; }

        [DataMember]
        public uint PrevisContrast { get; set; }

        [DataMember]
        public string PrevisPinHash { get; set; }

        [DataMember]
        public bool PrevisEnableAtStart { get; set; }

        [DataMember]
        public string SelectedTouchScreenView { get; set; }

        [DataMember]
        public TouchTypeInformation[] AvailableTouchTypes { get; set; }

        [DataMember]
        [Obsolete("Obsolete since Protocol Revision 2.0")]
        public bool ShowVolumnMixer { get; set; }

        [DataMember]
        public bool OskButtonOpenAtStartup { get; set; }

        /// <summary>
        /// Nullable, so null is a third state separate from true and false.
        /// </summary>
        [DataMember(Order = 16)]
        public bool? HideIpAddressFromAboutTile { get; set; }

        [DataMember(Order = 17)]
        public bool? HideSystemToolsFromOperator { get; set; }

        [DataMember(Order = 18)]
        public bool? HideWedgeAppFromOperator { get; set; }

        [DataMember(Order = 19)]
        public bool? UseTabTipAsOsk { get; set; }

        /// <summary>
        /// The initializer runs only when the object is built with new. DataContractSerializer
        /// skips initializers, so a message lacking this member yields null rather than true.
        /// </summary>
        [DataMember(Order = 20)]
        public bool? EnableGlobalTaskBar { get; set; } = true;

        [DataMember(Order = 21)]
        public bool? EnablePowerButtonLogoutWindowsUser { get; set; }

        [DataMember(Order = 22)]
        public string SelectedRfidReader { get; set; }

        /// <summary>
        /// It has no Order, so it is serialized among the alphabetical unordered members, ahead of
        /// the Order 16 to 22 members even though it appears after them here.
        /// </summary>
        [DataMember]
        public RfidTypeInformation[] AvailableRfidReader { get; set; }

        /// <summary>
        /// The true default applies only to objects built with new; a deserialized message without
        /// this member reads false.
        /// </summary>
        [DataMember]
        public bool KeyboardFilterEnabled { get; set; } = true;

        /// <summary>
        /// Disables the selected touchscreen (service version 3.3 and later).
        /// </summary>
        [DataMember]
        public bool DisableSelectedTouchscreen { get; set; }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
