/*
 * Converts app settings between app versions by chaining registered converters.
 * ConvertMultipleApps asks the template provider once to map the target service version to an app
 * assembly version, then runs ConvertApp on each app. ConvertApp compares the app's own version
 * with the target and deep-copies the app. It then picks the converter list keyed by the runtime
 * type of the AppItem built from the copy, applies the upgrade or downgrade chain in order, and
 * stamps the target version.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VisuNetCC.Infrastructure;
using VisuNetCC.Models.AppVersioning.AppConverters.GenericApp;
using VisuNetCC.Models.AppVersioning.AppConverters.ProcessExplorer;
using VisuNetCC.Views.RMDevices.DataTypes;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.AppVersioning
{
    public class AppConverterService
    {
        private readonly Dictionary<Type, List<IAppConverter>> appConverters;
        private readonly IAppTemplateProvider appTemplateProvider;

        /// <summary>
        /// Field initializers run before the constructor body, so these lists already exist when
        /// the dictionary below refers to them.
        /// </summary>
        private readonly List<IAppConverter> appConvertersGeneric = new List<IAppConverter>() { new AppConverterGeneric50To60() };
        private readonly List<IAppConverter> appConvertersProcessExplorer = new List<IAppConverter>() { new AppConverterProcessExplorer50To60()};

        public AppConverterService()
        {
            // Lookups use the exact runtime type, so a type not listed here gets no converters at
            // all.
            this.appConverters = new Dictionary<Type, List<IAppConverter>>()
            {
                { typeof(AppItemGeneric), this.appConvertersGeneric },
                { typeof(AppItemProcessExplorer), this.appConvertersProcessExplorer },
            };

            this.appTemplateProvider = IoC.Instance.Get<IAppTemplateProvider>();
        }

        public List<AppInformation> ConvertMultipleApps(List<AppInformation> appInformation, Version targetServiceVersion)
        {
            if (appInformation == null)
            {
                throw new ArgumentNullException(nameof(appInformation), "The App Information is null, cannot convert value.");
            }

            if (targetServiceVersion == null)
            {
                throw new ArgumentNullException(nameof(targetServiceVersion), "The target version is null. Cannot convert values.");
            }

            var convertedList = new List<AppInformation>();
            var assemblyVersion = this.appTemplateProvider.GetAssemblyVersionByServiceVersion(targetServiceVersion);
            // A null entry makes ConvertApp throw, which abandons the whole list.
            foreach (var app in appInformation)
            {
                convertedList.Add(this.ConvertApp(app, assemblyVersion));
            }

            return convertedList;
        }

        protected AppInformation ConvertApp(AppInformation appInformation, Version targetVersion)
        {
            if (appInformation == null)
            {
                throw new ArgumentNullException(nameof(appInformation), "The App Information is null, cannot convert value.");
            }

            if (targetVersion == null)
            {
                throw new ArgumentNullException(nameof(targetVersion), "The target version is null. Cannot convert values.");
            }

            // A missing version counts as 5.0. Version comparison includes build and revision, so
            // "5.0.0" is not equal to 5.0 and sorts above it.
            var sourceVersion = Version.Parse(appInformation.AssemblyVersion ?? "5.0");
            if (sourceVersion == targetVersion)
            {
                // When the versions match, the original object itself is returned, not a copy.
                return appInformation;
            }

            // Conversion works on a deep copy, so the caller's object is left unchanged.
            AppInformation convertedApp = DataContractCopier.GetDeepCopy(appInformation);
            AppItem appItem = AppItem.Create(convertedApp);

            if (sourceVersion < targetVersion)
            {
                var upgradeConverters = this.GetUpgradeConvertersToUseForVersion(appItem.GetType(), sourceVersion, targetVersion);
                foreach (var appConverter in upgradeConverters)
                {
                    convertedApp = appConverter.UpgradeApp(convertedApp);
                }
            }
            else
            {
                var downgradeConverters = this.GetDowngradeConvertersToUseForVersion(appItem.GetType(), sourceVersion, targetVersion);
                foreach (var appConverter in downgradeConverters)
                {
                    convertedApp = appConverter.DowngradeApp(convertedApp);
                }
            }

            // This is set even when no converter ran, for example when the app type has no entry.
            convertedApp.AssemblyVersion = targetVersion.ToString();

            return convertedApp;
        }

        /// <summary>
        /// Picks the downgrade steps whose range lies within target..source, highest
        /// ConvertsFromVersion first. Example: source 6.0, target 5.0: a 5.0-to-6.0 converter has
        /// To 6.0 &lt;= 6.0 and From 5.0 &gt;= 5.0, so it is chosen.
        /// </summary>
        protected IList<IAppConverter> GetDowngradeConvertersToUseForVersion(Type appType, Version sourceVersion, Version targetVersion)
        {
            if (!this.appConverters.ContainsKey(appType))
            {
                Log.Error(this, "Cannot find the searched type inside appsConverters", null);
                return new List<IAppConverter>();
            }

            var orderedConverters = new List<IAppConverter>(this.appConverters[appType].OrderByDescending((converter) => converter.ConvertsFromVersion));
            var converters = new List<IAppConverter>();

            foreach (var converter in orderedConverters)
            {
                if (converter.ConvertsToVersion <= sourceVersion && converter.ConvertsFromVersion >= targetVersion)
                {
                    converters.Add(converter);
                }
            }

            return converters;
        }

        /// <summary>
        /// Picks the upgrade steps whose range lies within source..target, in ascending
        /// ConvertsFromVersion order. Example: source 5.0, target 6.0: From 5.0 &gt;= 5.0 and To
        /// 6.0 &lt;= 6.0, so the 5.0-to-6.0 converter is used. With a target of 5.5 it would be
        /// skipped and nothing would run.
        /// </summary>
        protected IList<IAppConverter> GetUpgradeConvertersToUseForVersion(Type appType, Version sourceVersion, Version targetVersion)
        {
            if (!this.appConverters.ContainsKey(appType))
            {
                Log.Error(this, "Cannot find the searched type inside appsConverters", null);
                return new List<IAppConverter>();
            }

            var orderedConverters = new List<IAppConverter>(this.appConverters[appType].OrderBy((converter) => converter.ConvertsFromVersion));
            var converters = new List<IAppConverter>();

            foreach (var converter in orderedConverters)
            {
                if (converter.ConvertsFromVersion >= sourceVersion && converter.ConvertsToVersion <= targetVersion)
                {
                    converters.Add(converter);
                }
            }

            return converters;
        }
    }
}
