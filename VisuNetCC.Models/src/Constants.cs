using VisuNetServiceContracts.DataContracts;

namespace VisuNetCC.Models
{
    /// <summary>
    /// The two password policies the settings dialog offers, and the one a 3.5 upgrade starts
    /// with. Callers copy them (DataContractCopier) before use, so these instances stay unchanged.
    /// The contract holds no settings of its own: the values are the device's.
    /// </summary>
    public static class Constants
    {
        public static PasswordPolicyDataContract WindowsDefault { get; } = new PasswordPolicyDataContract();

        public static PasswordPolicyDataContract SecurityBaseline { get; } = new PasswordPolicyDataContract();
    }
}
