/*
 * Contract for turning an auto-run script into a given target version string.
 */
using RMShell.FactoryReset.Shared.Models.AutoRunScript;

namespace RMShell.FactoryReset.Shared.Converter.AutoRunScript
{
    public interface IAutoRunScriptConverter
    {
        Models.AutoRunScript.AutoRunScript ConvertToVersion(string targetVersionString,
            Models.AutoRunScript.AutoRunScript autoRunScript);
    }
}
