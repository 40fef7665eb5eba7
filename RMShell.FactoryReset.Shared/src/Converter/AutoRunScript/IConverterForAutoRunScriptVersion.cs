/*
 * One reversible conversion step between two script versions; both methods change the script given
 * by reference and should set its Version.
 */
using System;
using RMShell.FactoryReset.Shared.Models.AutoRunScript;

namespace RMShell.FactoryReset.Shared.Converter.AutoRunScript
{
    public interface IConverterForAutoRunScriptVersion
    {
        Version ConvertsFromVersion { get; }
        Version ConvertsToVersion { get; }
        void Upgrade(ref Models.AutoRunScript.AutoRunScript autoRunScript);
        void Downgrade(ref Models.AutoRunScript.AutoRunScript autoRunScript);
    }
}
