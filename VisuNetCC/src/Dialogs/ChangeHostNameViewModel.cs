/*
 * Holds the edited host name, port and device name for a device, where the device name can follow
 * the host name.
 */
namespace VisuNetCC.Dialogs
{
    using System;

    using DevExpress.Mvvm;

    internal class ChangeHostNameViewModel : ViewModelBase
    {
        public ChangeHostNameViewModel( string deviceName, string hostName, int port)
        {
            this.NewDeviceName = deviceName;
            this.NewHostName = hostName;
            this.NewPort = port;
            // The option starts on when the current name equals the host name, ignoring case.
            // Example: name "PLC1" with host "plc1" starts on.
            this.UseHostNameAsName = string.Equals(deviceName, hostName, StringComparison.OrdinalIgnoreCase);
        }

        public string NewHostName
        {
            get
            {
                return this.GetProperty(() => this.NewHostName);
            }

            set
            {
                this.SetProperty(() => this.NewHostName, value);

                // NewDeviceName may return the host name, so bound views are told to read it again
                // on every host name change.
                this.RaisePropertyChanged("NewDeviceName");
            }
        }

        public decimal NewPort
        {
            get
            {
                return this.GetProperty(() => this.NewPort);
            }

            set
            {
                this.SetProperty(() => this.NewPort, value);
            }
        }

        public bool UseHostNameAsName
        {
            get
            {
                return this.GetProperty(() => this.UseHostNameAsName);
            }

            set
            {
                this.SetProperty(() => this.UseHostNameAsName, value);

                this.RaisePropertyChanged("NewDeviceName");
            }
        }

        public string NewDeviceName
        {
            get
            {
                // While the option is on, the host name is returned and the stored device name is
                // left unchanged. Turning the option off therefore brings back the last entered
                // name.
                if (this.UseHostNameAsName)
                {
                    return this.NewHostName;
                }

                return this.GetProperty(() => this.NewDeviceName);
            }

            set
            {
                this.SetProperty(() => this.NewDeviceName, value);
            }
        }
    }
}
