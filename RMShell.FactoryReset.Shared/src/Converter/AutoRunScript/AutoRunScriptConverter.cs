/*
 * Converts an auto-run script model from its recorded version to a requested version by chaining
 * single-step converters. ConvertToVersion checks both inputs and parses both versions, then takes
 * the object returned by GetDeepCopy and either returns it as is or sends it down the downgrade or
 * upgrade path. Each path picks the registered step converters whose version range lies inside the
 * requested span, orders them, and applies them one after another to the same script variable. The
 * step converters are built once in the constructor and shared by all calls on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Extensions;
using RMShell.FactoryReset.Shared.Models.AutoRunScript;

namespace RMShell.FactoryReset.Shared.Converter.AutoRunScript
{
    public class AutoRunScriptConverter : IAutoRunScriptConverter
    {
        /// <summary>
        /// Registry of single-step converters, each covering one from/to version pair; the
        /// selection methods below only work if the chosen steps join end to end.
        /// </summary>
        private readonly List<IConverterForAutoRunScriptVersion> autoRunScriptVersionConverters;

        public AutoRunScriptConverter()
        {
            autoRunScriptVersionConverters = new List<IConverterForAutoRunScriptVersion>
            {
                new ConverterForAutoRunScriptVersion100To110()
            };
        }

        public Models.AutoRunScript.AutoRunScript ConvertToVersion(string targetVersionString,
            Models.AutoRunScript.AutoRunScript autoRunScript)
        {
            if (string.IsNullOrEmpty(targetVersionString))
            {
                throw new AutoRunScriptConverterInvalidVersionException("The Target version is null or empty.");
            }

            if (autoRunScript == null)
            {
                throw new AutoRunScriptConverterNullException("The Auto Run Script is null.");
            }

            // Version.TryParse needs at least major.minor, so "1" fails here; "1.1" parses but has
            // no build part and compares lower than "1.1.0", so both strings must use the same
            // number of components.
            if (!Version.TryParse(targetVersionString, out var targetVersion))
            {
                throw new AutoRunScriptConverterInvalidVersionException("Could not parse Target Version.");
            }

            if (!Version.TryParse(autoRunScript?.Version, out var startVersion))
            {
                throw new AutoRunScriptConverterInvalidVersionException("Could not parse Start Version.");
            }


            var copyAutoRunScript = autoRunScript.GetDeepCopy();

            // Equal versions still return the copy rather than the argument, so callers get the
            // same kind of object on every path.
            if (startVersion == targetVersion)
            {
                return copyAutoRunScript;
            }

            if (startVersion > targetVersion)
            {
                return DowngradeToVersion(startVersion, targetVersion, copyAutoRunScript);
            }

            if (targetVersion > startVersion)
            {
                return UpgradeToVersion(startVersion, targetVersion, copyAutoRunScript);
            }

            return copyAutoRunScript;
        }

        private Models.AutoRunScript.AutoRunScript DowngradeToVersion(Version startVersion, Version targetVersion,
            Models.AutoRunScript.AutoRunScript autoRunScript)
        {
            var converters = GetDowngradeConverters(startVersion, targetVersion);
            foreach (var converter in converters)
            {
                // The ref parameter lets a step replace the script object; the loop passes the
                // same local each time, so a replacement carries into the next step and into the
                // return value.
                converter.Downgrade(ref autoRunScript);
            }

            return autoRunScript;
        }


        private Models.AutoRunScript.AutoRunScript UpgradeToVersion(Version startVersion, Version targetVersion,
            Models.AutoRunScript.AutoRunScript autoRunScript)
        {
            var converters = GetUpgradeConverters(startVersion, targetVersion);
            foreach (var converter in converters)
            {
                converter.Upgrade(ref autoRunScript);
            }

            return autoRunScript;
        }

        private IList<IConverterForAutoRunScriptVersion> GetDowngradeConverters(Version beginningVersion,
            Version endVersion)
        {
            // Highest target version first, so the most recent step is undone before older ones.
            var orderedAutoRunScriptVersionConverters = autoRunScriptVersionConverters
                .OrderByDescending(converter => converter.ConvertsToVersion)
                .ToList();

            var downgradeConverters = new List<IConverterForAutoRunScriptVersion>();
            foreach (var converter in orderedAutoRunScriptVersionConverters)
            {
                // Keeps steps lying fully inside the span: start 1.1.0 and target 1.0.0 keep the
                // 1.0.0-to-1.1.0 step because 1.1.0 <= 1.1.0 and 1.0.0 >= 1.0.0; if no step
                // matches, the copy comes back with its Version unchanged and no exception.
                if (converter.ConvertsToVersion <= beginningVersion && converter.ConvertsFromVersion >= endVersion)
                {
                    downgradeConverters.Add(converter);
                }
            }

            return downgradeConverters;
        }

        private IList<IConverterForAutoRunScriptVersion> GetUpgradeConverters(Version beginningVersion,
            Version endVersion)
        {
            // Lowest source version first, so steps apply in rising version order.
            var orderedAutoRunScriptVersionConverters = autoRunScriptVersionConverters
                .OrderBy(converter => converter.ConvertsFromVersion)
                .ToList();

            var upgradeConverters = new List<IConverterForAutoRunScriptVersion>();
            foreach (var converter in orderedAutoRunScriptVersionConverters)
            {
                // Start 1.0.0 and target 1.1.0 keep the single step; target 1.0.5 keeps none,
                // because 1.1.0 <= 1.0.5 is false, so the script is returned still marked 1.0.0.
                if (converter.ConvertsFromVersion >= beginningVersion && converter.ConvertsToVersion <= endVersion)
                {
                    upgradeConverters.Add(converter);
                }
            }

            return upgradeConverters;
        }
    }
}
