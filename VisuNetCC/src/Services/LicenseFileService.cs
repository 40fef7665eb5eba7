/*
 * Converts between an XML license file and a list of license manager items. Import gathers the
 * text of every LicenseKey element and passes each key, with the accepted versions 6.0 and 5.0, to
 * the factory resolved from IoC in the constructor. Export builds a fixed element tree around the
 * keys and replaces any file already at the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VisuNetCC.DataTypes.LicenseItems;
using VisuNetCC.Infrastructure;
using VisuNetCC.Interfaces;

namespace VisuNetCC.Services
{
    public class LicenseFileService : ILicenseFileService
    {
        private readonly ILicenseManagerItemFactory licenseManagerItemFactory;

        public LicenseFileService()
        {
            licenseManagerItemFactory = IoC.Instance.Get<ILicenseManagerItemFactory>();
        }

        public List<LicenseManagerItem> ImportLicenseFile(string licenseFilePath)
        {
            if (string.IsNullOrEmpty(licenseFilePath))
            {
                // An empty path also raises ArgumentNullException, not only a null one.
                throw new ArgumentNullException(nameof(licenseFilePath));
            }

            if (!File.Exists(licenseFilePath))
            {
                throw new FileNotFoundException("Could not found the file", licenseFilePath);
            }

            // Versions are listed newest first, matching the list the license service uses to
            // validate keys.
            List<Version> compatibleVersion = new List<Version> { new Version(6, 0), new Version(5, 0) };
            // Descendants matches LicenseKey elements at any depth, so they need not sit under
            // LicenseKeys. A file with none gives an empty list, and an element with no text gives
            // an empty string.
            List<string> licenseKeys = XDocument.Load(licenseFilePath).Descendants("LicenseKey").Select(x => x.Value).ToList();
            List<LicenseManagerItem> licenses = new List<LicenseManagerItem>();
            foreach (string licenseKey in licenseKeys)
            {
                // One item is created per key in file order, so a key repeated in the file
                // produces repeated items.
                licenses.Add(licenseManagerItemFactory.CreateItemByLicenseKey(licenseKey, compatibleVersion));
            }

            return licenses;
        }

        public void ExportLicenseFile(string licenseFilePath, List<LicenseManagerItem> licenses)
        {
            if (string.IsNullOrEmpty(licenseFilePath))
            {
                throw new ArgumentNullException(nameof(licenseFilePath));
            }

            if (licenses == null)
            {
                throw new ArgumentNullException(nameof(licenses));
            }

            if (File.Exists(licenseFilePath))
            {
                Log.Debug(this, "License File with the same path already exist. Overwrite it!");
                // An existing file at the path is removed and replaced without asking the caller;
                // only a debug log records it.
                File.Delete(licenseFilePath);
            }

            // DeliveryNoteNumber and ItemNumber are written as empty elements, and one LicenseKey
            // element is written per item in list order. An empty list gives an empty LicenseKeys
            // element, and import reads back only the LicenseKey values.
            XDocument licenseFile = new XDocument(
                new XElement(
                    "Deliverynote",
                    new XElement(
                        "LicenseInformation",
                        new XElement("DeliveryNoteNumber"),
                        new XElement("ItemNumber"),
                        new XElement("LicenseKeys", licenses.Select(x => new XElement("LicenseKey", x.LicenseKey))))));

            licenseFile.Save(licenseFilePath);
        }
    }
}
