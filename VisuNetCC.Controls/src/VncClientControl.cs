using System.Windows.Forms;
using AxViewerX;
using VisuNetCC4.Shared.Helper;

namespace VisuNetCC.Controls
{
    /// <summary>
    /// WinForms host of the VNC viewer that session shadowing shows in a WindowsFormsHost.
    /// </summary>
    public class VncClientControl : UserControl
    {
        /// <summary>
        /// The desktop sharing password the viewer uses when the device has none stored, kept
        /// AES-encrypted; callers decrypt it with AesEncryption.DecryptStringFromBytes.
        /// </summary>
        public static readonly byte[] Password = AesEncryption.EncryptStringToBytes(string.Empty);

        public readonly AxViewerXControl vncControl = new AxViewerXControl { Dock = DockStyle.Fill };

        public VncClientControl()
        {
            Controls.Add(vncControl);
        }
    }
}
