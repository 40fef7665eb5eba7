/*
 * Fetches a zipped update catalog, extracts it into the user's roaming application data folder,
 * validates its XML against the XSD unpacked from the same archive, and turns the entries newer
 * than the installed version into VisuNetCCUpdate objects. GetCCUpdatesAsync drives the flow:
 * LoadAndValidateXmlAsync calls LoadAppStoreXMLAsync, which calls DownloadFileFromEDMAsync and
 * then ExtractZip, and only after that loads and validates the document. The validated catalog is
 * kept in xDocument, which GetAvailableCCUpdates and the localization helpers read. The
 * downloadRunning flag is shared by every download on the instance and blocks a second one while
 * the first is running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Helper;
using VisuNetCC.Infrastructure.Interfaces;
using Microsoft.Win32;

namespace VisuNetCC.AppStore.Services
{

    public class AppStoreService : IAppStoreService
    {
        /// <summary>
        /// Holds the last catalog that passed schema validation; it is set back to null when
        /// validation fails.
        /// </summary>
        protected XDocument xDocument;
        /// <summary>
        /// While true, any further call to DownloadFileFromEDMAsync returns at once without
        /// downloading anything.
        /// </summary>
        private bool downloadRunning;
        private readonly string fileNameAppStoreZIP;
        private readonly string fileNameAppStoreXML;
        private readonly string fileNameAppStoreXSD;
        private readonly string appDataPath;
        private readonly string appStoreXMLPath;

        private const string REGISTRY_UPDATE_URL = "UpdateUrl";

        /// <summary>
        /// The zip lives directly in the VisuNetCC folder, outside the AppStore subfolder, so
        /// ExtractZip can wipe that subfolder without deleting the archive it is reading.
        /// </summary>
        public AppStoreService()
        {
            appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisuNetCC");
            appStoreXMLPath = Path.Combine(appDataPath, "AppStore");
            fileNameAppStoreZIP = Path.Combine(appDataPath, "AppStoreZIP.zip");
            fileNameAppStoreXML = Path.Combine(appStoreXMLPath, "AppStore.xml");
            fileNameAppStoreXSD = Path.Combine(appStoreXMLPath, "AppStore.xsd");
        }

        /// <summary>
        /// Because this is the constant false, the https-only URL built in DownloadFileFromEDMAsync
        /// is never replaced.
        /// </summary>
        public bool IsDebugMode => false;

        /// <summary>
        /// Gets the currently available VisuNetCC Updates
        /// </summary>
        /// <param name="currentVersion">Currently installed version of VisuNetCC</param>
        /// <param name="token">Cancellation Token</param>
        /// <returns>A list of available VisuNetCC Updates.</returns>
        public async Task<List<VisuNetCCUpdate>> GetCCUpdatesAsync(Version currentVersion, CancellationToken token)
        {
            // forceReload is true, so every call downloads and validates afresh instead of reusing
            // an earlier xDocument.
            await LoadAndValidateXmlAsync(true, token);

            var updates = new List<VisuNetCCUpdate>();

            // Catalog elements sit in the document's default namespace, so every element lookup is
            // qualified with ns, while the Version and EDMNumber attributes are read unqualified.
            var ns = xDocument.Root.GetDefaultNamespace();

            foreach (var xUpdate in GetAvailableCCUpdates())
            {
                // Only entries strictly newer than currentVersion are kept; an entry equal to it
                // is skipped.
                if (IsThisANewUpdate(xUpdate, currentVersion))
                {
                    //Get the Title
                    var title = GetLocalizedString(xUpdate.Element(ns + "Title").Elements());

                    //Get the Description
                    var description = GetLocalizedString(xUpdate.Element(ns + "Description").Elements());

                    //Get the Changelog
                    var changelog = GetLocalizedString(xUpdate.Element(ns + "Changelog").Elements());

                    //Get the Webpage
                    var webpage = GetLocalizedUrl(xUpdate.Element(ns + "Webpage")?.Elements());

                    //Create new VisuNetCCUpdate
                    updates.Add(new VisuNetCCUpdate(Version.Parse(xUpdate.Attribute("Version").Value),
                                         xUpdate.Attribute("EDMNumber").Value,
                                         title,
                                         description,
                                         changelog,
                                         xUpdate.Element(ns + "URL").Value,
                                         webpage,
                                         DateTime.ParseExact(xUpdate.Element(ns + "Date").Value, "yyyy-MM-dd", CultureInfo.InvariantCulture)));

                }
            }

            // Entries come back in document order, and the list is empty when nothing is newer.
            return updates;
        }

    
        /// <summary>
        /// Writes the remote file to fileName and reports progress through progressCallback when
        /// one is given; failures are logged and rethrown to the caller.
        /// </summary>
        public async Task DownloadFileFromEDMAsync(string urlAddress, string fileName, Action<DownloadProgress> progressCallback, CancellationToken cancelToken)
        {
            if (downloadRunning)
            {
                Log.Debug(this, "The download is already running. Please try it late again.");
                return;
            }

            try
            {
                downloadRunning = true;

                Log.Debug(this, $"Downloading from EDM started with the parameter URL: {urlAddress} and FileName: {fileName}");

                using (var webClient = new WebClient())
                {
                    // Cancelling the token calls CancelAsync, which makes the awaited
                    // DownloadFileTaskAsync fail; that failure lands in the catch below.
                    cancelToken.Register(() => webClient.CancelAsync());

                    //Set the Security Protocol to TLS 1.0, 1.1 and 1.2
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                    var url = new Uri((urlAddress.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) ? urlAddress : ("https://" + urlAddress));
                    if (IsDebugMode)
                        url = new Uri(urlAddress);

                    //Subscribe to the ProgressChanged event
                    if (progressCallback != null)
                    {
                        webClient.DownloadProgressChanged += (object s, DownloadProgressChangedEventArgs e) =>
                        {
                            // ProgressPercentage runs from 0 to 100 and becomes a fraction, so 45
                            // gives 0.45; the total is given in KiB by integer division, so
                            // 2,500,000 bytes gives 2441.
                            double progress = e.ProgressPercentage / 100d;
                            long totalBytesLength = e.TotalBytesToReceive / 1024;
                            progressCallback(new DownloadProgress(progress, totalBytesLength));
                        };
                    }
                    var fileVersion = GetFileVersionOfAssembly();

                    // The User-Agent carries the assembly file version, or 6.0.0 when that version
                    // cannot be read.
                    webClient.Headers.Add(string.Format("User-Agent: VisuNetControlCenter/{0}", fileVersion));

                    await webClient.DownloadFileTaskAsync(url, fileName);
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not download File from EDM.", ex);
                downloadRunning = false;
                throw ex;
            }
            finally
            {
                // The flag is cleared here as well, so it is reset after success and after
                // cancellation too.
                downloadRunning = false;
            }
        }

        /// <summary>
        /// Throws FileNotFoundException when the archive is missing; otherwise the destination is
        /// deleted and recreated so that no files from an earlier extraction remain alongside the
        /// new ones.
        /// </summary>
        public void ExtractZip(string filePath, string destinationPath)
        {
            if (!File.Exists(filePath))
            {
                var message = "Could not find the file: " + filePath;
                Log.Error(this, message);
                throw new FileNotFoundException(message);
            }
            if (Directory.Exists(destinationPath))
            {
                Directory.Delete(destinationPath, true);
            }
            Directory.CreateDirectory(destinationPath);

            try
            {
                ZipFile.ExtractToDirectory(filePath, destinationPath);
            }
            catch (Exception ex)
            {
                Log.Error(this, $"Could not unzip the file {filePath}. See Exception:", ex);
                throw ex;
            }
        }

        private async Task LoadAndValidateXmlAsync(bool forceReload, CancellationToken token)
        {
            bool error = false;
            // When a cached document exists and no reload is asked for, nothing is downloaded or
            // validated.
            if (!forceReload && xDocument != null)
                return;

            await LoadAppStoreXMLAsync(token);

            xDocument = XDocument.Load(fileNameAppStoreXML);

            // The schema file comes from the freshly extracted folder and is registered under the
            // namespace the catalog is expected to use.
            using (var stream = new FileStream(fileNameAppStoreXSD, FileMode.Open))
            {
                var schemesXSD = new XmlSchemaSet();
                schemesXSD.Add("http://dordevel-quadalio.com/VisuNetCC/2018/AppStore.xsd", XmlReader.Create(stream));

                // Passing a handler makes Validate report each schema error through the callback
                // instead of throwing, so every error is logged before the flag is checked.
                xDocument.Validate(schemesXSD, (o, e) =>
                {
                    Log.Error(this, "Error validating Xml Document: " + e.Message);
                    error = true;
                });
            }

            // Clearing xDocument first means no caller can go on reading a document that failed
            // validation.
            if (error)
            {
                xDocument = null;
                throw new Exception("Downloaded document is not valid.");

            }


        }

        /// <summary>
        /// Returns a lazily evaluated sequence of the VisuNetCCUpdate children of the root's
        /// Updates element.
        /// </summary>
        private IEnumerable<XElement> GetAvailableCCUpdates()
        {
            XNamespace ns = xDocument.Root.GetDefaultNamespace();
            return xDocument.Root.Element(ns + "Updates").Elements(ns + "VisuNetCCUpdate");
        }

        /// <summary>
        /// Gets a localized string of an XML element with multiple languages.
        /// </summary>
        /// <param name="elements">The localized elements with the lang attribute.</param>
        /// <returns>The translation for the current culture.</returns>
        private string GetLocalizedString(IEnumerable<XElement> elements)
        {
            // Matching on the full culture name is exact, so an element tagged "de" does not match
            // "de-DE"; in that case the element with no lang attribute is used. The two-character
            // sequence backslash-n in the text becomes a real line break.
            var culture = CultureInfo.CurrentUICulture.Name; //e.g. de-DE
            Log.Debug(this, "GetLocalizedString for Culture " + culture);
            var currentCultureElement = elements.FirstOrDefault(el => string.Equals(el.Attribute("lang")?.Value, culture));
            if (currentCultureElement != null)
            {
                return currentCultureElement.Value.Replace("\\n", Environment.NewLine);
            }
            else
            {
                return elements.FirstOrDefault(el => el.Attribute("lang") == null).Value.Replace("\\n", Environment.NewLine);
            }
        }

        /// <summary>
        /// Gets a localized URL of an XML element with multiple languages.
        /// </summary>
        /// <param name="elements">The localized elements with the lang attribute.</param>
        /// <returns>The translation for the current culture.</returns>
        private string GetLocalizedUrl(IEnumerable<XElement> elements)
        {
            // A missing Webpage element reaches this method as null, and the update then gets a
            // null webpage.
            if (elements == null)
            {
                return null;
            }
            // Picks the element the same way as GetLocalizedString: an exact culture match first,
            // otherwise the element with no lang attribute.
            var culture = CultureInfo.CurrentUICulture.Name; //e.g. de-DE
            Log.Debug(this, "GetLocalizedUrl for Culture " + culture);
            var currentCultureElement = elements.FirstOrDefault(el => string.Equals(el.Attribute("lang")?.Value, culture));
            if (currentCultureElement != null)
            {

                return currentCultureElement.Value.Replace("\\n", Environment.NewLine);
            }
            else
            {

                return elements.FirstOrDefault(el => el.Attribute("lang") == null).Value.Replace("\\n", Environment.NewLine);
            }
        }

        /// <summary>
        /// Checks if this is a new update.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="currentVersion">The current version.</param>
        private bool IsThisANewUpdate(XElement element, Version currentVersion)
        {
            // Versions compare component by component, so 6.1.0 against 6.0.5 gives a positive
            // result and counts as new.
            Version element_version = Version.Parse(element.Attribute("Version").Value);
            return element_version.CompareTo(currentVersion) > 0;
        }

        /// <summary>
        /// Loads the application store xml file.
        /// </summary>
        private async Task LoadAppStoreXMLAsync(CancellationToken token)
        {
            //Check if App Data Folder is not available
            if (!Directory.Exists(appDataPath))
            {
                Directory.CreateDirectory(appDataPath);
            }
            //Check if an old zip file is available
            if (File.Exists(fileNameAppStoreZIP))
            {
                //delete it for a fresh update
                File.Delete(fileNameAppStoreZIP);
            }

            //Download the zip file
            var xedmdocUrl = @"https://www.vendor.example/api/showdocbydocno/18-35219";
            // A non-empty UpdateUrl value under the current user's registry key replaces the
            // built-in catalog address.
            var pathUpdateUrl = (string)Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Dordevel+Quadalio\VisuNetCC6", REGISTRY_UPDATE_URL, null);
            if (!string.IsNullOrEmpty(pathUpdateUrl))
                xedmdocUrl = pathUpdateUrl;

            // No progress callback is passed, so the catalog download reports no progress.
            await DownloadFileFromEDMAsync(xedmdocUrl, fileNameAppStoreZIP, null, token);

            //Check if the file is now available
            if (!File.Exists(fileNameAppStoreZIP))
            {
                Log.Error(this, "The downloaded zip file is not inside the folder.");
                throw new FileNotFoundException(fileNameAppStoreZIP);
            }

            //Now unzip the xml file
            ExtractZip(fileNameAppStoreZIP, appStoreXMLPath);

            if (!File.Exists(fileNameAppStoreXML))
            {
                Log.Error(this, "The downloaded and extracted xml file is not inside the folder.");
                throw new FileNotFoundException(fileNameAppStoreXML);
            }

        }

        /// <summary>
        /// Returns 6.0.0 when VersionHelper throws, so building the User-Agent never fails because
        /// of the version lookup.
        /// </summary>
        private Version GetFileVersionOfAssembly()
        {
            try
            {
                return VersionHelper.GetFileVersion();
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not parse File Version from Assembly.", ex);
            }
            return new Version(6, 0, 0);
        }
    }
}
