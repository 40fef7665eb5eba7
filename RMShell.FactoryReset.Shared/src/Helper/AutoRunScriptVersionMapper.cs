/*
 * Maps a Factory Reset version or a Shell version to an AutoRunScript version of 1.0.0, 1.1.0 or
 * 2.0.0 by comparing it against fixed thresholds. Each string overload parses with
 * Version.TryParse and hands the result to its Version overload, which walks the ranges from
 * oldest to newest. Versions below the supported minimum throw the not-compatible exception, and a
 * value that falls between every range throws the base mapper exception.
 */
using RMShell.FactoryReset.Shared.Exceptions;
using System;

namespace RMShell.FactoryReset.Shared.Helper
{
    public class AutoRunScriptVersionMapper
    {
        public static Version FromFactoryResetVersionToAutoRunScriptVersion(string factoryResetVersion)
        {
            if (!Version.TryParse(factoryResetVersion, out Version version))
            {
                throw new AutoRunScriptVersionMapperParseVersionException("Could not parse Factory Reset Version.");
            }

            return FromFactoryResetVersionToAutoRunScriptVersion(version);
        }

        public static Version FromFactoryResetVersionToAutoRunScriptVersion(Version factoryResetVersion)
        {
            //Old RMShell version always had only AutoRunScript Version 1.0.0. If compatible version 6.0.0.0
            //Factory Reset was changed to be "more" platform independent however this changed the xml namespace of AutoRunScriptDataContract.
            //With Factory Reset version 6.0.0.219 Xml namespace was changed back to be readable by original Shell.Configuration.Shared.
            //With Shell version 5.3.0.928 (= Factory Reset version 6.0.0.219) Xml namespace was changed to be usable with Factory Reset.
            if (factoryResetVersion < new Version(6, 0, 0, 0))
            {
                throw new AutoRunScriptVersionMapperNotCompatibleException($"Factory Reset is not compatible. Version {factoryResetVersion.ToString()}");
            }
            else if (factoryResetVersion <= new Version(6, 0, 0, 218))
            {
                return new Version(1, 0, 0);
            }
            else if (factoryResetVersion > new Version(6, 0, 0, 218) && factoryResetVersion < new Version(6, 2))
            {
                return new Version(1, 1, 0);
            }
            else if (factoryResetVersion > new Version(6, 2))
            {
                return new Version(2, 0, 0);
            }

            // Reached only by a value equal to new Version(6, 2) with build and revision
            // undefined, because every other value matches one of the branches above.
            throw new AutoRunScriptVersionMapperException("Could not find valid version.");
        }

        public static Version FromShellVersionToAutoRunScriptVersion(string shellVersion)
        {
            if (!Version.TryParse(shellVersion, out Version version))
            {
                throw new AutoRunScriptVersionMapperParseVersionException("Could not parse Shell Version.");
            }

            return FromShellVersionToAutoRunScriptVersion(version);
        }

        public static Version FromShellVersionToAutoRunScriptVersion(Version shellVersion)
        {
            if (shellVersion < new Version(5, 3, 0, 928))
            {
                throw new AutoRunScriptVersionMapperNotCompatibleException($"RM Shell is not compatible. Version {shellVersion.ToString()}");
            }
            else if (shellVersion == new Version(5, 3, 0, 928))
            {
                return new Version(1, 0, 0);
            }
            else if (shellVersion > new Version(5, 3, 0, 928) && shellVersion < new Version(6, 0))
            {
                return new Version(1, 1, 0);
            }
            else if (shellVersion > new Version(6, 0))
            {
                return new Version(2, 0, 0);
            }

            // Reached only by a value equal to new Version(6, 0) with build and revision
            // undefined, such as the parsed string "6.0".
            throw new AutoRunScriptVersionMapperException("Could not find valid version.");
        }
    }
}
