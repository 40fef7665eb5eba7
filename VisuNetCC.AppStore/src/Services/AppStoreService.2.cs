/*
 * Downloads the app store catalogue as a zip, extracts it into the user's roaming app data folder,
 * loads the XML and validates it against a schema embedded in the assembly. It then turns each
 * update entry newer than the caller's version into a VisuNetCCUpdate, with texts chosen for the
 * current UI culture. GetCCUpdatesAsync drives the chain: LoadAndValidateXmlAsync calls
 * LoadAppStoreXMLAsync, which calls DownloadFileFromEDMAsync and then ExtractZip. The validated
 * document is kept in xDocument for the query helpers. A downloadRunning flag makes a second
 * download return at once while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Resources;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Microsoft.Win32;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.AppStore.Services
{
	public class AppStoreService : IAppStoreService
	{
		#region MemberVariables

		/// <summary>
		/// Holds the last validated catalogue. It is null until the first load and is reset to null
		/// when validation fails; GetAvailableCCUpdates dereferences it without a check.
		/// </summary>
		protected XDocument xDocument;
		/// <summary>
		/// Set while DownloadFileFromEDMAsync runs and cleared on both the success and the failure
		/// path.
		/// </summary>
		private bool downloadRunning;
		/// <summary>
		/// The zip sits directly in appDataPath, while the XML sits in the "AppStore" subfolder
		/// that ExtractZip deletes and recreates on every load.
		/// </summary>
		private readonly string fileNameAppStoreZIP;
		private readonly string fileNameAppStoreXML;
		private readonly string appDataPath;
		private readonly string appStoreXMLPath;

		/// <summary>
		/// Name of the registry value that, when non-empty, replaces the built-in catalogue URL.
		/// </summary>
		private const string REGISTRY_UPDATE_URL = "UpdateUrl";

		#endregion MemberVariables

		#region Constructor

		public AppStoreService()
		{
			appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "VisuNetCC");
			appStoreXMLPath = Path.Combine(appDataPath, "AppStore");
			fileNameAppStoreZIP = Path.Combine(appDataPath, "AppStoreZIP.zip");
			fileNameAppStoreXML = Path.Combine(appStoreXMLPath, "AppStore.xml");
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// When true, the download uses the given URL unchanged and accepts a non-HTTPS redirect
		/// target.
		/// </summary>
		public bool IsDebugMode => false;

		#endregion Properties

		#region Methods

		/// <summary>
		/// Always forces a fresh download and validation. Only entries whose Version is strictly
		/// greater than currentVersion are returned; with 6.2.0 installed and entries 6.2.0 and
		/// 6.3.1, the result holds just 6.3.1.
		/// </summary>
		public async Task<List<VisuNetCCUpdate>> GetCCUpdatesAsync(Version currentVersion, CancellationToken token)
		{
			// load and validate xml document
			await LoadAndValidateXmlAsync(true, token);

			List<VisuNetCCUpdate> newUpdates = new List<VisuNetCCUpdate>();
			XNamespace ns = xDocument.Root.GetDefaultNamespace();
			foreach (XElement element in GetAvailableCCUpdates())
			{
				if (IsThisANewUpdate(element, currentVersion))
				{
					string title = GetLocalizedString(element.Element(ns + "Title").Elements());
					string description = GetLocalizedString(element.Element(ns + "Description").Elements());
					string changelog = GetLocalizedString(element.Element(ns + "Changelog").Elements());
					// Webpage is read with a null-conditional, so an entry without it yields a
					// null URL, while the other child elements are dereferenced directly.
					string webpageUrl = GetLocalizedUrl(element.Element(ns + "Webpage")?.Elements());

					newUpdates.Add(new VisuNetCCUpdate(
											Version.Parse(element.Attribute("Version").Value),
											element.Attribute("EDMNumber").Value,
											title,
											description,
											changelog,
											element.Element(ns + "URL").Value,
											webpageUrl,
											DateTime.ParseExact(element.Element(ns + "Date").Value,
											"yyyy-MM-dd",
											CultureInfo.InvariantCulture)));
				}
			}

			return newUpdates;
		}


		public async Task DownloadFileFromEDMAsync(string urlAddress, string fileName, Action<DownloadProgress> progressCallback, CancellationToken cancelToken)
		{
			// Returns without downloading or throwing. LoadAppStoreXMLAsync has already deleted
			// the old zip, so its existence check then throws FileNotFoundException.
			if (downloadRunning)
			{
				Log.Debug(this, "The download is already running. Please try it late again.");
				return;
			}

			try
			{
				downloadRunning = true;
				Log.Debug(this, $"Downloading from EDM started with the parameter URL: {urlAddress} and FileName: {fileName}");
				using (WebClient webClient = new WebClient())
				{
					// Cancellation is mapped onto WebClient.CancelAsync, which ends the pending
					// download task as cancelled.
					cancelToken.Register(() => webClient.CancelAsync());
					// Sets the TLS protocols for the whole process, not only for this client.
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

					Uri URL;
					if (urlAddress.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
					{
						URL = new Uri(urlAddress);
					}
					else
					{
						URL = new Uri($"https://{urlAddress}");
					}

					if (IsDebugMode)
					{
						URL = new Uri(urlAddress);
					}

					// Test for Redirection
					Log.Debug(this, "Check if the server returns a Javascript with a redirection");
					// Only the first read of up to 4096 bytes is inspected for a redirect page.
					// The file itself is then requested again, either from the redirect target or
					// from the same URL.
					var buffer = new byte[4096];
					using (var stream = await webClient.OpenReadTaskAsync(URL))
					{
						await stream.ReadAsync(buffer, 0, buffer.Length);
					}
					var htmlDoc = System.Text.Encoding.UTF8.GetString(buffer);

					// start downloading and progress
					if (progressCallback != null)
					{
						webClient.DownloadProgressChanged += (s, e) =>
						{
							// ProgressPercentage is scaled to a 0..1 fraction and the size to
							// whole KiB, so 5000 bytes become 4 through integer division.
							double progressInPercent = e.ProgressPercentage / 100d;
							long totalBytesToReceive = e.TotalBytesToReceive / 1024;
							progressCallback.Invoke(new DownloadProgress(progressInPercent, totalBytesToReceive));
						};
					}

					if (IsJavascriptRedirection(htmlDoc, out string redirectionTarget))
					{
						Log.Debug(this, "The server redirected to " + redirectionTarget);
						// The server signals a missing catalogue by redirecting to this named
						// page.
						if (String.Equals(redirectionTarget, "doci-document-not-found.htm", StringComparison.OrdinalIgnoreCase))
						{
							throw new Exception("Update Database not found");
						}
						// Uri(string) throws for a relative target, so only absolute redirect URLs
						// can be followed.
						var redirectionURL = new Uri(redirectionTarget);
						if (!IsDebugMode && !string.Equals(redirectionURL.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
						{
							throw new Exception("Update Database redirection target does not use HTTPS: " + redirectionTarget);
						}
						await webClient.DownloadFileTaskAsync(redirectionURL, fileName);
					}
					else
					{
						await webClient.DownloadFileTaskAsync(URL, fileName);
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(this, "Could not download File from EDM.", ex);
				// The flag is cleared before rethrowing, so a failed download does not block later
				// calls.
				downloadRunning = false;
				throw;
			}
			downloadRunning = false;
		}

		/// <summary>
		/// The destination folder is wiped and recreated first, because ZipFile.ExtractToDirectory
		/// throws when a file it would write already exists.
		/// </summary>
		public void ExtractZip(string filePath, string destinationPath)
		{
			if (!File.Exists(filePath))
			{
				string message = $"Could not find the file: {filePath}";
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
				Log.Error(this, "Could not unzip the file " + filePath + ". See Exception:", ex);
				throw;
			}
		}

		/// <summary>
		/// With forceReload false, an already loaded document is reused. Otherwise the catalogue is
		/// downloaded, extracted and validated anew.
		/// </summary>
		private async Task LoadAndValidateXmlAsync(bool forceReload, CancellationToken token)
		{
			bool error = false;

			// Only Load if it it not already loaded
			if (!forceReload && xDocument != null)
			{
				return;
			}

			await LoadAppStoreXMLAsync(token);

			xDocument = XDocument.Load(fileNameAppStoreXML);

			// The schema's target namespace must match the document's namespace, or every element
			// is reported as undeclared.
			using (Stream schemaStream = typeof(AppStoreService).Assembly.GetManifestResourceStream("VisuNetCC.AppStore.AppStore.xsd"))
			{
				XmlSchemaSet schemaSet = new XmlSchemaSet();
				schemaSet.Add("http://dordevel-quadalio.com/VisuNetCC/2018/AppStore.xsd", XmlReader.Create(schemaStream));

				// The callback records every error instead of throwing at the first one, so all
				// problems are logged before the single exception below.
				xDocument.Validate(schemaSet, (o, e) =>
				{
					Log.Error(this, "Error validating Xml Document: " + e.Message);
					error = true;
				});
			}

			if (error)
			{
				// Discarded so that a document that failed validation is never queried.
				xDocument = null;
				throw new Exception("Downloaded document is not valid.");
			}
		}

		/// <summary>
		/// Reads Root/Updates/VisuNetCCUpdate in the root's default namespace. It throws if Updates
		/// is absent.
		/// </summary>
		private IEnumerable<XElement> GetAvailableCCUpdates()
		{
			XNamespace ns = xDocument.Root.GetDefaultNamespace();
			return xDocument.Root.Element(ns + "Updates").Elements(ns + "VisuNetCCUpdate");
		}

		/// <summary>
		/// Needs an exact match on the full culture name, so for "de-DE" an element tagged "de" is
		/// not chosen. Otherwise it takes the first element without a lang attribute. Literal
		/// backslash-n sequences become real line breaks.
		/// </summary>
		private string GetLocalizedString(IEnumerable<XElement> elements)
		{
			// Thread.CurrentThread.CurrentUICulture may fail with a SecurityException
			// ("Request for principal permission failed") in the resource fallback once
			// an account or guest user logs in. Using "CultureInfo.CurrentUICulture.Name"
			// as further indirection works as expected.
			string culture = CultureInfo.CurrentUICulture.Name;
			Log.Debug(this, "GetLocalizedString for Culture " + culture);
			XElement useElement = elements.FirstOrDefault(el => string.Equals(el.Attribute("lang")?.Value, culture));
			if (useElement != null)
			{
				// xml encoding destroys the linebreaks of the update UI
				return useElement.Value.Replace("\\n", Environment.NewLine);
			}

			// xml encoding destroys the linebreaks of the update UI
			return elements.FirstOrDefault(el => el.Attribute("lang") == null).Value.Replace("\\n", Environment.NewLine);
		}

		/// <summary>
		/// Uses the same selection as GetLocalizedString but returns null when there is no Webpage
		/// element.
		/// </summary>
		private string GetLocalizedUrl(IEnumerable<XElement> elements)
		{
			if (elements == null)
			{
				return null;
			}
			// See #GetLocalizedString()
			string culture = CultureInfo.CurrentUICulture.Name;
			Log.Debug(this, "GetLocalizedUrl for Culture " + culture);
			XElement useElement = elements.FirstOrDefault(el => string.Equals(el.Attribute("lang")?.Value, culture));
			if (useElement != null)
			{
				// xml encoding destroys the linebreaks of the update UI
				return useElement.Value.Replace("\\n", Environment.NewLine);
			}

			// xml encoding destroys the linebreaks of the update UI
			return elements.FirstOrDefault(el => el.Attribute("lang") == null).Value.Replace("\\n", Environment.NewLine);
		}

		/// <summary>
		/// Version.Parse throws on malformed text. Unset parts compare as lower, so 6.3.0 counts as
		/// newer than an installed 6.3.
		/// </summary>
		private bool IsThisANewUpdate(XElement element, Version currentVersion)
		{
			Version upgradeVersion = Version.Parse(element.Attribute("Version").Value);
			return upgradeVersion.CompareTo(currentVersion) > 0;
		}

		private bool IsJavascriptRedirection(string input, out string redirection)
		{
			Regex searchTerm = new Regex("<html>.*language=\"JavaScript\".*window.location.replace\\('(.*)'\\)\\;", RegexOptions.Singleline);
			Match results = searchTerm.Match(input);
			if (results.Success)
			{
				redirection = results.Groups[1].ToString();
				return true;
			}
			else
			{
				redirection = string.Empty;
				return false;
			}
		}

		private async Task LoadAppStoreXMLAsync(CancellationToken token)
		{
			if (!Directory.Exists(appDataPath))
			{
				Directory.CreateDirectory(appDataPath);
			}

			// delete last downloaded zip
			if (File.Exists(fileNameAppStoreZIP))
			{
				// The old zip is removed so that a stale file cannot pass the existence check
				// after the download.
				File.Delete(fileNameAppStoreZIP);
			}
			string url = @"https://www.downloads.example/cgi-bin/db/doci.pl/?ShowDocByDocNo=18-33429";

			// read from system management config
			string cfgUrl = (string) Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\Dordevel+Quadalio\VisuNetCC6", REGISTRY_UPDATE_URL, null);
			if (!string.IsNullOrEmpty(cfgUrl))
			{
				url = cfgUrl;
			}

			// download
			await DownloadFileFromEDMAsync(url, fileNameAppStoreZIP, null, token);
			// The downloaded file is checked before extraction, since an early-returning download
			// leaves no file.
			if (!File.Exists(fileNameAppStoreZIP))
			{
				Log.Error(this, "The downloaded zip file is not inside the folder.");
				throw new FileNotFoundException(fileNameAppStoreZIP);
			}

			// extract
			ExtractZip(fileNameAppStoreZIP, appStoreXMLPath);
			if (!File.Exists(fileNameAppStoreXML))
			{
				Log.Error(this, "The downloaded and extracted xml file is not inside the folder.");
				throw new FileNotFoundException(fileNameAppStoreXML);
			}
		}

		#endregion Methods
	}
}
