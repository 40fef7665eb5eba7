/*
 * These tests check FactoryResetPasswordService hashing and ImageCompatibilityService. WriteImage
 * packs an info text into a temporary .pfimage zip. GetImageInfoDataFromPFImage parses that info,
 * and IsCompatible and IsBackupFromDevice then compare the result with device models made by
 * Device. Each test that writes an archive deletes it in a finally block, even when an assertion
 * fails.
 */
using System;
using System.IO;
using System.IO.Compression;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Models;
using RMShell.FactoryReset.Shared.Services;
using Xunit;

namespace VisuNetCC.Tests.FactoryReset
{
    public class FactoryResetServicesTests
    {
        [Fact]
        public void HashPassword_DependsOnPasswordAndSalt()
        {
            // GenerateSalt gives a different salt on each call, so the third assertion expects a
            // different hash for the same password.
            var salt = FactoryResetPasswordService.GenerateSalt();
            var hash = FactoryResetPasswordService.HashPassword("Reset#2024", salt);

            Assert.Equal(hash, FactoryResetPasswordService.HashPassword("Reset#2024", salt));
            Assert.NotEqual(hash, FactoryResetPasswordService.HashPassword("Reset#2025", salt));
            Assert.NotEqual(hash, FactoryResetPasswordService.HashPassword("Reset#2024", FactoryResetPasswordService.GenerateSalt()));
            // The hash must not contain the plain password text.
            Assert.DoesNotContain("Reset#2024", hash);
        }

        /// <summary>
        /// Writes the text as ImageInfo.txt in a temp folder with a unique GUID name, zips that
        /// folder, then deletes it so only the archive remains. The caller must delete the returned
        /// archive.
        /// </summary>
        private static string WriteImage(string infoText)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ImageInfo.txt"), infoText);
            // The archive is placed beside the folder, not inside it, so the folder can be deleted
            // after zipping.
            var path = folder + ".pfimage";
            ZipFile.CreateFromDirectory(folder, path);
            Directory.Delete(folder, true);
            return path;
        }

        /// <summary>
        /// Version 2.4.1 is in the test image's compatible list, so a device made here matches that
        /// image by version.
        /// </summary>
        private static ImageInfoFileModel Device(string serial) =>
            new ImageInfoFileModel { Serial = serial, Version = "2.4.1" };

        [Fact]
        public void OfficialImage_FitsDevicesWithACompatibleVersion()
        {
            var path = WriteImage("ImageType=PFOfficial\nDescription=Panel PC\nVersion=2.5.0\nCompatibleVersions=2.4.0, 2.4.1;2.4.2\nTouch=PCAP\n");
            try
            {
                var image = ImageCompatibilityService.GetImageInfoDataFromPFImage(path, "ImageInfo.txt");

                Assert.Equal(ImageType.PFOfficial, image.ImageType);
                Assert.Equal(new[] { "2.4.0", "2.4.1", "2.4.2" }, image.CompatibleVersions);
                Assert.True(ImageCompatibilityService.IsCompatible(Device("A1"), image));
                // 2.3.0 is not in the list, so this device is rejected.
                Assert.False(ImageCompatibilityService.IsCompatible(new ImageInfoFileModel { Version = "2.3.0" }, image));
                // An official image is not treated as a backup of a device, even when the versions
                // match.
                Assert.False(ImageCompatibilityService.IsBackupFromDevice(Device("A1"), image));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BackupImage_FitsOnlyItsOwnDevice()
        {
            var backup = new ImageInfoFileModel { ImageType = ImageType.Backup, Serial = "a1", CompatibleVersions = { "2.4.1" } };

            Assert.True(ImageCompatibilityService.IsBackupFromDevice(Device("A1"), backup));
            Assert.False(ImageCompatibilityService.IsBackupFromDevice(Device("B2"), backup));
            // A backup from another device is rejected even though its version 2.4.1 matches.
            Assert.False(ImageCompatibilityService.IsCompatible(Device("B2"), backup));
            // An empty device serial raises an exception rather than returning false.
            Assert.Throws<ImageCompatibilityServiceMissingSerialNumberException>(() => ImageCompatibilityService.IsBackupFromDevice(Device(""), backup));
        }

        [Fact]
        public void UnreadableImageInfo_Throws()
        {
            var path = WriteImage("ImageType=Golden\n");
            try
            {
                Assert.Throws<ImageCompatibilityServiceImageTypeCastException>(() => ImageCompatibilityService.GetImageInfoDataFromPFImage(path, "ImageInfo.txt"));
                Assert.Throws<ImageCompatibilityServiceException>(() => ImageCompatibilityService.GetImageInfoDataFromPFImage(path, "Other.txt"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
