/*
 * RFID connection kinds, with NotDetected as the zero default.
 */
namespace VisuNetCC.Wizards.Rfid.Models
{
    public enum RfidConnectionTypeEnum
    {
        NotDetected,
        HidKeyboard,
        VirtualComPort,
        SmartCard
    }
}
