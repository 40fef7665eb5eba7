/*
 * Editable, bindable copy of a network adapter's settings. The constructor copies each field from
 * a NetworkAdapterInformation, every property raises a change notification when set, and Export
 * builds a new NetworkAdapterInformation from the current values. Dhcp and AutomaticDNS are linked
 * so that automatic DNS stays on only while DHCP is on: turning DHCP off also turns automatic DNS
 * off, and turning automatic DNS on while DHCP is off is ignored. The parameterless constructor is
 * for the designer and throws outside design mode.
 */
using DevExpress.Mvvm;
using System;
using VisuNetServiceContracts;

namespace VisuNetCC.Views.RMDevices.DataTypes
{
    public class NetworkAdapterInformationViewModel : ViewModelBase
    {
        private string networkInterfaceId;
        private string networkAdapterName;
        private string networkAdapterDescription;
        private string macAddress;
        private string ipAddress;
        private string subnetMask;
        private string defaultGateway;
        private string dnsServer;
        private string dhcpDnsServer;
        private bool dhcp;
        private bool automaticDNS;

        #region Constructor
        /// <summary>
        /// Fields are set directly, not through the setters, so no notifications fire and the
        /// Dhcp/AutomaticDNS rule is not applied to the incoming pair. Later changes to the source
        /// object are not seen here.
        /// </summary>
        public NetworkAdapterInformationViewModel(NetworkAdapterInformation networkAdapterInformation)
        {
            networkInterfaceId = networkAdapterInformation.NetworkInterfaceId;
            networkAdapterName = networkAdapterInformation.NetworkAdapterName;
            networkAdapterDescription = networkAdapterInformation.NetworkAdapterDescription;
            macAddress = networkAdapterInformation.MacAddress;
            ipAddress = networkAdapterInformation.IpAddress;
            subnetMask = networkAdapterInformation.SubnetMask;
            defaultGateway = networkAdapterInformation.DefaultGateway;
            dnsServer = networkAdapterInformation.DnsServer;
            dhcpDnsServer = networkAdapterInformation.DhcpDnsServer;
            dhcp = networkAdapterInformation.Dhcp;
            automaticDNS = networkAdapterInformation.AutomaticDNS;
        }

        /// <summary>
        /// Only the designer may create an empty instance; at run time this throws
        /// InvalidOperationException.
        /// </summary>
        public NetworkAdapterInformationViewModel()
        {
            if (!IsInDesignMode)
            {
                throw new InvalidOperationException();
            }
        }
        #endregion

        #region Public Members
        public string NetworkInterfaceId
        {
            get => networkInterfaceId;
            set => SetProperty(ref networkInterfaceId, value, () => NetworkInterfaceId);
        }
        public string NetworkAdapterName
        {
            get => networkAdapterName;
            set => SetProperty(ref networkAdapterName, value, () => NetworkAdapterName);
        }
        public string NetworkAdapterDescription
        {
            get => networkAdapterDescription;
            set => SetProperty(ref networkAdapterDescription, value, () => NetworkAdapterDescription);
        }
        public string MacAddress
        {
            get => macAddress;
            set => SetProperty(ref macAddress, value, () => MacAddress);
        }
        public string IpAddress
        {
            get => ipAddress;
            set => SetProperty(ref ipAddress, value, () => IpAddress);
        }
        public string SubnetMask
        {
            get => subnetMask;
            set => SetProperty(ref subnetMask, value, () => SubnetMask);
        }
        public string DefaultGateway
        {
            get => defaultGateway;
            set => SetProperty(ref defaultGateway, value, () => DefaultGateway);
        }
        public string DnsServer
        {
            get => dnsServer;
            set => SetProperty(ref dnsServer, value, () => DnsServer);
        }
        public string DhcpDnsServer
        {
            get => dhcpDnsServer;
            set => SetProperty(ref dhcpDnsServer, value, () => DhcpDnsServer);
        }
        public bool Dhcp
        {
            get => dhcp;
            set
            {
                // The new value is stored first. Example: with Dhcp and AutomaticDNS both true,
                // setting Dhcp to false stores it and then clears AutomaticDNS, and both raise
                // notifications.
                SetProperty(ref dhcp, value, () => Dhcp);
                if (!value && AutomaticDNS)
                {
                    AutomaticDNS = false;
                }
            }
        }
        public bool AutomaticDNS
        {
            get => automaticDNS;
            set
            {
                // Example: with Dhcp false, setting AutomaticDNS to true returns with no change
                // and no notification; setting it to false always goes through.
                if (!Dhcp && value)
                {
                    return;
                }

                SetProperty(ref automaticDNS, value, () => AutomaticDNS);
            }
        }

        /// <summary>
        /// Reads through the properties and returns a new object on each call, so edits made after
        /// an export are not reflected in it.
        /// </summary>
        public NetworkAdapterInformation Export()
        {
            return new NetworkAdapterInformation
            {
                NetworkInterfaceId = this.NetworkInterfaceId,
                NetworkAdapterName = this.NetworkAdapterName,
                NetworkAdapterDescription = this.NetworkAdapterDescription,
                MacAddress = this.MacAddress,
                IpAddress = this.IpAddress,
                SubnetMask = this.SubnetMask,
                DefaultGateway = this.DefaultGateway,
                DnsServer = this.DnsServer,
                DhcpDnsServer = this.DhcpDnsServer,
                Dhcp = this.Dhcp,
                AutomaticDNS = this.AutomaticDNS
            };
        }
        #endregion
    }
}
