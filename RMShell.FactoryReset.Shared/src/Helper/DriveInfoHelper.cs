/*
 * Finds Windows drives by volume label or drive letter through DriveInfo.GetDrives and returns the
 * first match in enumeration order. The recovery lookup and GetDriveByVolumeLabel accept only
 * ready fixed drives, the Windows lookup accepts any ready drive, and the letter lookup checks
 * neither readiness nor type. The two lookups that use label constants return null when nothing
 * matches, while GetDriveByVolumeLabel throws DriveNotFoundException. A failure while reading any
 * drive stops the scan and is rethrown wrapped.
 */
using RMShell.FactoryReset.Shared.Exceptions;
using System;
using System.IO;

namespace RMShell.FactoryReset.Shared.Helper 
{
    public class DriveInfoHelper
    {
        private static bool IsDebug()
        {
            return false;
        }

        /// <summary>
        /// Returns the label enforced recovery hdd drive info based on the volume label under Windows.
        /// </summary>
        public static DriveInfo GetRecoveryDriveInfo()
        {
            if (IsDebug())
            {
                var d = new DriveInfo("d:\\");
                return d;
            }

            DriveInfo[] driveInfos = DriveInfo.GetDrives();

            foreach (DriveInfo driveInfo in driveInfos)
            {
                try
                {
                    // IsReady comes first and && short-circuits, so VolumeLabel is never read on a
                    // drive without media; the label is compared case-insensitively under the
                    // current culture.
                    if (driveInfo.IsReady
                        && driveInfo.DriveType == DriveType.Fixed
                        && driveInfo.VolumeLabel.Equals(FactoryResetSharedConstants.RECOVERY_VOLUME_LABEL, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return driveInfo;
                    }
                }
                catch(Exception ex)
                {
                    // One unreadable drive aborts the whole search rather than being skipped, even
                    // if a later drive would match.
                    throw new DriveInfoHelperNotFoundException(String.Format("Could not read VolumeLabel of drive {0}", driveInfo), ex);
                }
            }

            // Returns null, not an exception, when no ready fixed drive carries the recovery
            // label, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Returns the Windows C:\ drive info based on the volume label under Windows.
        /// </summary>
        public static DriveInfo GetWindowsDriveInfo()
        {
            if (IsDebug())
            {
                var c = new DriveInfo("c:\\");
                return c;
            }

            DriveInfo[] driveInfos = DriveInfo.GetDrives();

            foreach (DriveInfo driveInfo in driveInfos)
            {
                try
                {
                    // There is no DriveType filter here, so a ready removable or network drive
                    // with the Windows label also matches.
                    if (driveInfo.IsReady
                        && driveInfo.VolumeLabel.Equals(FactoryResetSharedConstants.WINDOWS_VOLUME_LABEL, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return driveInfo;
                    }
                }
                catch (Exception ex)
                {
                    throw new DriveInfoHelperNotFoundException(String.Format("Could not read VolumeLabel of drive {0}", driveInfo), ex);
                }
            }

            // Null when no ready drive carries the Windows label.
            return null;
        }

        /// <summary>
        /// Returns the windows IMAGEINFO drive based on the defined drive letter.
        /// </summary>
        public static DriveInfo GetImageInfoDriveInfo()
        {
            // Only the first character of the constant is used, so a value such as "E:\" resolves
            // to drive E.
            return GetDriveInfoByDriveLetter(FactoryResetSharedConstants.IMAGE_INFO_DRIVE_LETTER[0]);
        }

        /// <summary>
        /// Returns the windows IMAGE drive based on the defined drive letter.
        /// </summary>
        public static DriveInfo GetImageDriveInfo()
        {
            return GetDriveInfoByDriveLetter(FactoryResetSharedConstants.IMAGE_DRIVE_LETTER[0]);
        }

        /// <summary>
        /// Returns a <see cref="DriveInfo"/> on the given drive letter.
        /// </summary>
        /// <param name="driveLetter">Lower or upper case drive letter.</param>
        public static DriveInfo GetDriveInfoByDriveLetter(char driveLetter)
        {
            // Enumerates without checking IsReady, so a drive without media can be returned; Name
            // looks like "C:\", so its first character is the letter, and the ordinal ignore-case
            // compare lets 'c' match it.
            foreach(DriveInfo drive in DriveInfo.GetDrives())
            {
                if (String.Equals(drive.Name.Substring(0, 1), driveLetter.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    return drive;
                }
            }

            // Null when no drive has the requested letter.
            return null;
        }

        /// <summary>
        /// Uses the same filter as the recovery lookup but with a label supplied by the caller;
        /// with a null label Equals returns false for every drive, so the search ends in the throw
        /// below with the text "null".
        /// </summary>
        public static DriveInfo GetDriveByVolumeLabel(string volumeLabel)
        {
            DriveInfo[] drives = DriveInfo.GetDrives();

            foreach (DriveInfo drive in drives)
            {
                try
                {
                    if (drive.IsReady
                        && drive.DriveType == DriveType.Fixed
                        && drive.VolumeLabel.Equals(volumeLabel, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return drive;
                    }
                }
                catch (Exception ex)
                {
                    // Read failures surface here as DriveNotFoundException with the inner error,
                    // not as the DriveInfoHelperNotFoundException used by the other lookups.
                    throw new DriveNotFoundException($"Could not get the {volumeLabel ?? "null"} drive.", ex);
                }
            }

            // Unlike the other lookups, a missing match throws instead of returning null.
            throw new DriveNotFoundException($"Could not get the {volumeLabel ?? "null"} drive.");
        }
    }
}
