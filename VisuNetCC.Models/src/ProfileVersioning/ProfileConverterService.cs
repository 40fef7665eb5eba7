/*
 * Brings profiles to a requested version by running chains of step converters. The constructor
 * maps each profile item runtime type to its list of converters. ConvertProfile deep-copies the
 * profile, picks the converters that lie between the source and target versions, applies them in
 * version order and stamps the target version. ConvertMultipleProfiles does this for a batch. It
 * takes each target version from the available profile types by a pattern match on the profile's
 * Type, or uses the fallback when no usable version is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using VisuNetCC.Infrastructure;
using VisuNetCC.Views.RMDevices.DataTypes;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning
{
    public class ProfileConverterService
    {

        /// <summary>
        /// Keyed by the runtime type that ProfileItem.Create returns; a type missing here gets no
        /// converters and only has its AssemblyVersion changed.
        /// </summary>
        private readonly Dictionary<Type, List<IProfileConverter>> profileConverters;

        //Chrome
        private readonly List<IProfileConverter> profileConvertersChrome = new List<IProfileConverter>
        {
            new ProfileConverters.Chrome.ProfileConverterChrome11To12(),
            new ProfileConverters.Chrome.ProfileConverterChrome13To20(),
        };

        //CloneDisplay
        private readonly List<IProfileConverter> profileConvertersCloneDisplay = new List<IProfileConverter>
        {
            new ProfileConverters.CloneDisplay.ProfileConverterCloneDisplay11To12(),
            new ProfileConverters.CloneDisplay.ProfileConverterCloneDisplay12To13(),
            new ProfileConverters.CloneDisplay.ProfileConverterCloneDisplay13To20(),
            new ProfileConverters.CloneDisplay.ProfileConverterCloneDisplay20To51(),
        };

        //DRDC
        private readonly List<IProfileConverter> profileConvertersDRDC = new List<IProfileConverter>
        {
            new ProfileConverters.DRDC.ProfileConverterDrdc11To12(),
            new ProfileConverters.DRDC.ProfileConverterDrdc13To20(),
        };

        //Internet Explorer
        private readonly List<IProfileConverter> profileConvertersInternetExplorer = new List<IProfileConverter>
        {
            new ProfileConverters.Internet_Explorer.ProfileConverterInternetExplorer11To12(),
            new ProfileConverters.Internet_Explorer.ProfileConverterInternetExplorer13To20(),
        };

        //Raritan
        private readonly List<IProfileConverter> profileConvertersRaritan = new List<IProfileConverter>
        {
            new ProfileConverters.Raritan.ProfileConverterRaritan11To12(),
            new ProfileConverters.Raritan.ProfileConverterRaritan13To20(),
        };

        //RDP
        private readonly List<IProfileConverter> profileConvertersRdp = new List<IProfileConverter>
        {
            new ProfileConverters.RDP.ProfileConverterRdp11To12(),
            new ProfileConverters.RDP.ProfileConverterRdp13To20(),
            new ProfileConverters.RDP.ProfileConverterRdp20To51(),
            new ProfileConverters.RDP.ProfileConverterRdp51To52(),
        };

        //VNC
        private readonly List<IProfileConverter> profileConvertersVnc = new List<IProfileConverter>
        {
            new ProfileConverters.VNC.ProfileConverterVnc11To12(),
            new ProfileConverters.VNC.ProfileConverterVnc12To13(),
            new ProfileConverters.VNC.ProfileConverterVnc13To20(),
        };

        public ProfileConverterService()
        {
            profileConverters = new Dictionary<Type, List<IProfileConverter>>()
            {
                { typeof(ProfileItemChrome), profileConvertersChrome },
                { typeof(ProfileItemCloneDisplay), profileConvertersCloneDisplay },
                { typeof(ProfileItemDrdc), profileConvertersDRDC },
                { typeof(ProfileItemIE), profileConvertersInternetExplorer },
                { typeof(ProfileItemRaritanKvm), profileConvertersRaritan },
                { typeof(ProfileItemRdp), profileConvertersRdp },
                { typeof(ProfileItemVnc), profileConvertersVnc }
            };
        }

        /// <summary>
        /// Returns an empty array if either list is null; otherwise it returns one converted
        /// profile per input, in input order.
        /// </summary>
        public ProfileInformation[] ConvertMultipleProfiles(ProfileInformation[] profileInformation, List<ProfileTypeInformation> availableProfileTypes2, Version fallbackVersion)
        {
            if (profileInformation == null || availableProfileTypes2 == null)
            {
                return new ProfileInformation[0];
            }
            var profileInfos = new List<ProfileInformation>();
            foreach (var p in profileInformation)
            {
                var assemblyVersion = GetSupportedAssemblyVersionFromAvailableProfileTypes2(availableProfileTypes2, p);
                if(assemblyVersion == null)
                {
                    // No matching available type, or a match without a parseable AssemblyVersion,
                    // falls back to the caller's version.
                    assemblyVersion = fallbackVersion;
                }
                profileInfos.Add(ConvertProfile(p, assemblyVersion));
            }
            return profileInfos.ToArray();
        }

        public ProfileInformation ConvertProfile(ProfileInformation profileInformation, Version targetVersion)
        {

            // Version.Parse throws on a missing or malformed AssemblyVersion, which stops the
            // whole batch in ConvertMultipleProfiles.
            var sourceVersion = Version.Parse(profileInformation.AssemblyVersion);

            if (sourceVersion == targetVersion)
            {
                // Equal versions return the caller's own object rather than a copy, so later edits
                // to the result also change the input.
                return profileInformation;
            }

            //do not modify received profile
            var convertedProfileInformation = DataContractCopier.GetDeepCopy(profileInformation);
           
            // The item is built from the copy only to learn its runtime type, which selects the
            // converter list.
            var profileItem = ProfileItem.Create(convertedProfileInformation);


            if (sourceVersion < targetVersion)
            {
                // Converters run one after another on the same object, and each reparses
                // SettingsXml, so every step sees the previous step's output, including any Type
                // change.
                foreach (var profileConverter in GetUpgradeConvertersToUseForVersion(profileItem.GetType(), sourceVersion, targetVersion))
                {
                    convertedProfileInformation = profileConverter.UpgradeProfile(convertedProfileInformation);
                }

            }
            else
            {
               
                foreach (var profileConverter in GetDowngradeConvertersToUseForVersion(profileItem.GetType(), sourceVersion, targetVersion))
                {
                    convertedProfileInformation = profileConverter.DowngradeProfile(convertedProfileInformation);
                }

            }

            
            // Set even when no converter matched, so the version stamp can move while the settings
            // stay unchanged.
            convertedProfileInformation.AssemblyVersion = targetVersion.ToString();
            return convertedProfileInformation;
        }

        /// <summary>
        /// Finds the assembly version offered for this profile's kind. Type is split on dots. With
        /// four parts the last three are used, and with five parts the extra leading segment is
        /// skipped and the last three are used. For example, "RMShell.A.B.C" and
        /// "RMShell.Plugin.A.B.C" both give the pattern "RMShell.+A.B.C", so an inserted Plugin
        /// segment does not change the lookup. Any other part count returns null.
        /// </summary>
        public Version GetSupportedAssemblyVersionFromAvailableProfileTypes2(List<ProfileTypeInformation> availableProfileTypes2, ProfileInformation profileInformation)
        {

            var profileType = profileInformation.Type;

            int elementWithVersionNumberPosition;
            var profileNameArray = profileType.Split(new char[] { '.' });
            switch (profileNameArray.Length)
            {
                case 4:
                    elementWithVersionNumberPosition = 1;
                    break;
                case 5:
                    elementWithVersionNumberPosition = 2;
                    break;
                default:
                    return null;
            }

            var elementWithVersionNumberPositionI = elementWithVersionNumberPosition + 1;
            var elementWithVersionNumberPositionII = elementWithVersionNumberPosition + 2;

            // RMShell.X.Y.Z
            var tmpType = new Regex("RMShell.+" + profileNameArray[elementWithVersionNumberPosition] + "." + profileNameArray[elementWithVersionNumberPositionI] + "." + profileNameArray[elementWithVersionNumberPositionII]);

            foreach (var profileTypeInfo in availableProfileTypes2)
            {
               
                // Only the first matching entry counts; a null or unparseable AssemblyVersion
                // there returns null instead of trying later entries.
                if (tmpType.Match(profileTypeInfo.Type).Success)
                {
                    //can be null if not available  
                    if(profileTypeInfo.AssemblyVersion == null)
                    {
                        return null;
                    }
                    if(Version.TryParse(profileTypeInfo.AssemblyVersion, out Version version))
                    {
                        return version;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Picks downgrade steps lying wholly between target and source, ordered from the highest
        /// ConvertsFromVersion down. Example with the RDP list from 5.2 to 2.0: 51To52 and 20To51
        /// pass, 13To20 fails because 1.3 &lt; 2.0, and 11To12 fails likewise. The result is 51To52
        /// then 20To51.
        /// </summary>
        private IList<IProfileConverter> GetDowngradeConvertersToUseForVersion(Type profileType, Version sourceVersion, Version targetVersion)
        {
            if (!profileConverters.ContainsKey(profileType))
            {
                Log.Error(this, "Cannot find the searched type inside profilesConverters");
                // An unknown type yields an empty list, so ConvertProfile leaves the settings as
                // they are.
                return new List<IProfileConverter>();
            }
            var profileConverterList = profileConverters[profileType].OrderByDescending(converter => converter.ConvertsFromVersion).ToList();
            var retList = new List<IProfileConverter>();

            foreach (var profileConverter in profileConverterList)
            {
                if (profileConverter.ConvertsToVersion <= sourceVersion && profileConverter.ConvertsFromVersion >= targetVersion)
                {
                    retList.Add(profileConverter);
                }
            }
            return retList;
        }

        /// <summary>
        /// Picks upgrade steps lying wholly between source and target, ordered by
        /// ConvertsFromVersion. Example with the RDP list from 2.0 to 5.1: 20To51 passes, 51To52
        /// fails because 5.2 &gt; 5.1, and 11To12 and 13To20 fail because they start below 2.0.
        /// </summary>
        private IList<IProfileConverter> GetUpgradeConvertersToUseForVersion(Type profileType, Version sourceVersion, Version targetVersion)
        {
            if (!profileConverters.ContainsKey(profileType))
            {
                Log.Error(this, "Cannot find the searched type inside profilesConverters");
                return new List<IProfileConverter>();
            }
            var profileConverterList = profileConverters[profileType].OrderBy(converter => converter.ConvertsFromVersion).ToList();
            var retList = new List<IProfileConverter>();

            foreach (var profileConverter in profileConverterList)
            {
                if (profileConverter.ConvertsFromVersion >= sourceVersion && profileConverter.ConvertsToVersion <= targetVersion)
                {
                    retList.Add(profileConverter);
                }
            }
            

            return retList;
        }
    }
}
