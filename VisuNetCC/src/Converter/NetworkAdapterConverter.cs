using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Models.AutoRunScriptV2;
using VisuNetServiceContracts;

namespace VisuNetCC.Converter
{
    /// <summary>
    /// encapsulates the logic that is necessary when converting network interface data between actors.
    /// </summary>
    class NetworkAdapterConverter
    {
        /// <summary>
        /// converts rm shell data type of a network interface to the interface type that is used in connection with the new AutoRunScript-V2 mechanism.
        /// </summary>
        /// <param name="rmShellData">data that is present in the instance of NetworkInterfaceData.</param>
        /// <returns>an instance of NetworkInterfaceDataV2 with all information convertable from RMShell to the new interface.</returns>
        public NetworkInterfaceDataV2 ConvertRMShellToFactoryResetNetworkData(NetworkAdapterInformation rmShellData)
        {
            // Plain field-by-field copy with no checks or reformatting; a property added to either
            // type is not carried over until it is listed here. A null argument throws
            // NullReferenceException.
            return new NetworkInterfaceDataV2()
            {
                DefaultGateway = rmShellData.DefaultGateway,
                Dhcp = rmShellData.Dhcp,
                DhcpDnsServer = rmShellData.DhcpDnsServer,
                DnsServer = rmShellData.DnsServer,
                IpAddress = rmShellData.IpAddress,
                MacAddress = rmShellData.MacAddress,
                NetworkAdapterDescription = rmShellData.NetworkAdapterDescription,
                NetworkAdapterName = rmShellData.NetworkAdapterName,
                NetworkInterfaceId = rmShellData.NetworkInterfaceId,
                SubnetMask = rmShellData.SubnetMask
            };
        }
    }
}
