/*
 * Converts a script between versions 1.0.0 and 1.1.0 in place: it decrypts the network share
 * password with one version's scheme, re-encrypts it with the other's, clears WindowsPassword, and
 * sets the Version string to the end of the step.
 */
using System;
using RMShell.FactoryReset.Shared.Models.AutoRunScript;
using RMShell.FactoryReset.Shared.Services;

namespace RMShell.FactoryReset.Shared.Converter.AutoRunScript
{
    internal class ConverterForAutoRunScriptVersion100To110 : IConverterForAutoRunScriptVersion
    {
        public System.Version ConvertsFromVersion { get; } = new Version(1, 0, 0);
        public System.Version ConvertsToVersion { get; } = new Version(1, 1, 0);


        public void Upgrade(ref Models.AutoRunScript.AutoRunScript autoRunScript)
        {
            // An empty or missing password skips re-encryption; the null-conditionals guard only
            // this step, and the lines below still need a non-null script.
            if (!string.IsNullOrEmpty(autoRunScript?.NetworkShareParameters?.Password))
            {
                var passwordUnencrypted =
                    EncryptionService.Decrypt100(autoRunScript.NetworkShareParameters.Password);
                autoRunScript.NetworkShareParameters.Password = EncryptionService.Encrypt110(passwordUnencrypted);
            }


            // WindowsPassword is cleared in both directions, so any value it held is lost after
            // either conversion.
            autoRunScript.WindowsPassword = string.Empty;
            // ToString(3) gives "1.1.0", three components, which compares equal to a parsed
            // "1.1.0" target in the calling converter.
            autoRunScript.Version = ConvertsToVersion.ToString(3);
        }

        public void Downgrade(ref Models.AutoRunScript.AutoRunScript autoRunScript)
        {
            if (!string.IsNullOrEmpty(autoRunScript?.NetworkShareParameters?.Password))
            {
                var passwordUnencrypted =
                    EncryptionService.Decrypt110(autoRunScript.NetworkShareParameters.Password);
                autoRunScript.NetworkShareParameters.Password = EncryptionService.Encrypt100(passwordUnencrypted);
            }


            autoRunScript.WindowsPassword = string.Empty;
            autoRunScript.Version = ConvertsFromVersion.ToString(3);
        }
    }
}
