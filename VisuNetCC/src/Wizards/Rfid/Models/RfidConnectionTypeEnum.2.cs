namespace VisuNetCC.Wizards.Rfid.Models
{
    /// <summary>
    /// Defines the RFID mode.
    /// </summary>
    public enum RfidConnectionTypeEnum
    {
        /// <summary>
        /// Not detected.
        /// </summary>
        NotDetected,

        /// <summary>
        /// HID keyboard.
        /// </summary>
        HidKeyboard,

        /// <summary>
        /// Virtual COM port.
        /// </summary>
        VirtualComPort,

        /// <summary>
        /// Smart card.
        /// </summary>
        SmartCard,
    }
}
