using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Models;

namespace RMShell.FactoryReset.Shared.Services
{
    /// <summary>
    /// Reads the info file of an image and decides whether the image may be applied to a device.
    /// </summary>
    public static class ImageCompatibilityService
    {
        /// <summary>
        /// The image file is a zip container. Its info file holds one "Key=Value" per line with the
        /// keys ImageType (name or number), Description, Version, CompatibleVersions (separated by
        /// ',' or ';'), Serial and Touch; other lines are ignored.
        /// </summary>
        public static ImageInfoFileModel GetImageInfoDataFromPFImage(string imagePath, string infoFileName)
        {
            var lines = new List<string>();
            try
            {
                using (var archive = new ZipArchive(File.OpenRead(imagePath), ZipArchiveMode.Read))
                {
                    var entry = archive.Entries.FirstOrDefault(x => string.Equals(x.FullName, infoFileName, StringComparison.OrdinalIgnoreCase));
                    if (entry == null)
                    {
                        throw new ImageCompatibilityServiceException($"The image {imagePath} holds no {infoFileName}.");
                    }

                    using (var reader = new StreamReader(entry.Open()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            lines.Add(line);
                        }
                    }
                }
            }
            catch (ImageCompatibilityServiceException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ImageCompatibilityServiceException($"Could not read {infoFileName} of the image {imagePath}.", ex);
            }

            var model = new ImageInfoFileModel();
            foreach (var line in lines)
            {
                var separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    continue;
                }

                var key = line.Substring(0, separator).Trim();
                var value = line.Substring(separator + 1).Trim();
                switch (key)
                {
                    case nameof(ImageInfoFileModel.ImageType):
                        model.ImageType = ParseImageType(value);
                        break;
                    case nameof(ImageInfoFileModel.Description):
                        model.Description = value;
                        break;
                    case nameof(ImageInfoFileModel.Version):
                        model.Version = value;
                        break;
                    case nameof(ImageInfoFileModel.CompatibleVersions):
                        model.CompatibleVersions = value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                            .Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
                        break;
                    case nameof(ImageInfoFileModel.Serial):
                        model.Serial = value;
                        break;
                    case nameof(ImageInfoFileModel.Touch):
                        model.Touch = value;
                        break;
                }
            }

            return model;
        }

        /// <summary>
        /// A backup image belongs to the one device whose serial number it carries (case is
        /// ignored). Images of other types are no backups of any device.
        /// </summary>
        public static bool IsBackupFromDevice(ImageInfoFileModel deviceInfo, ImageInfoFileModel imageInfo)
        {
            CheckNotNull(deviceInfo, imageInfo);

            if (imageInfo.ImageType != ImageType.Backup)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(deviceInfo.Serial) || string.IsNullOrWhiteSpace(imageInfo.Serial))
            {
                throw new ImageCompatibilityServiceMissingSerialNumberException("The serial number of the device or of the backup image is missing.");
            }

            return string.Equals(deviceInfo.Serial.Trim(), imageInfo.Serial.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// An official or clone image fits a device when it lists the device's image version among
        /// its compatible versions. Backups fit only their own device (IsBackupFromDevice), an
        /// image of unknown type fits none.
        /// </summary>
        public static bool IsCompatible(ImageInfoFileModel deviceInfo, ImageInfoFileModel imageInfo)
        {
            CheckNotNull(deviceInfo, imageInfo);

            if (imageInfo.ImageType != ImageType.PFOfficial && imageInfo.ImageType != ImageType.Clone)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(deviceInfo.Version) || imageInfo.CompatibleVersions == null)
            {
                return false;
            }

            return imageInfo.CompatibleVersions.Any(x => string.Equals(x?.Trim(), deviceInfo.Version.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static ImageType ParseImageType(string value)
        {
            try
            {
                var imageType = (ImageType)Enum.Parse(typeof(ImageType), value, true);
                if (!Enum.IsDefined(typeof(ImageType), imageType))
                {
                    throw new InvalidCastException($"{value} is no ImageType.");
                }

                return imageType;
            }
            catch (Exception ex)
            {
                throw new ImageCompatibilityServiceImageTypeCastException($"Could not read the image type {value}.", ex);
            }
        }

        private static void CheckNotNull(ImageInfoFileModel deviceInfo, ImageInfoFileModel imageInfo)
        {
            if (deviceInfo == null || imageInfo == null)
            {
                throw new ImageCompatibilityServiceException("The info of the device or of the image is missing.");
            }
        }
    }
}
