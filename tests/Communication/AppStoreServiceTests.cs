/*
 * Runs the app store's update check against a local HTTPS server that stands in for the real one.
 * The constructor starts a TLS listener on a free loopback port and points the program's registry
 * update address at the zip the server hands out. It also makes the process accept only the test
 * certificate. Tests publish a zip through PublishList, built from Zip and Update, into files, and
 * ServeAsync reads files by path for each request. Dispose puts the registry value and the
 * validation callback back and deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using VisuNetCC.AppStore.Services;
using VisuNetCC.Infrastructure.Interfaces;
using Xunit;

namespace VisuNetCC.Tests.Communication
{
    /// <summary>
    /// Checks for program updates and downloads one, as the update view calls the app store, against an
    /// HTTPS server on 127.0.0.1 that the update address in the registry (the program's own override)
    /// points at.
    /// </summary>
    public class AppStoreServiceTests : IDisposable
    {
        /// <summary>
        /// Registry key whose UpdateUrl value the constructor overwrites and Dispose restores.
        /// </summary>
        private const string Key = @"HKEY_CURRENT_USER\SOFTWARE\Dordevel+Quadalio\VisuNetCC6";
        /// <summary>
        /// Namespace of the list document. PublishList puts it on the root element and the schema's
        /// targetNamespace matches it, so the elements validate as qualified.
        /// </summary>
        private const string Ns = "http://dordevel-quadalio.com/VisuNetCC/2018/AppStore.xsd";

        /// <summary>
        /// Schema shipped in the zip next to the list. Each VisuNetCCUpdate needs Title,
        /// Description, Changelog, URL and Date in that order, with Webpage optional, plus the
        /// Version and EDMNumber attributes, so an update without Date breaks it.
        /// </summary>
        private const string Xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='" + Ns + "' xmlns='" + Ns + "' elementFormDefault='qualified'>"
            + "<xs:complexType name='Texts'><xs:sequence><xs:element name='Text' maxOccurs='unbounded'><xs:complexType><xs:simpleContent><xs:extension base='xs:string'>"
            + "<xs:attribute name='lang' type='xs:string'/></xs:extension></xs:simpleContent></xs:complexType></xs:element></xs:sequence></xs:complexType>"
            + "<xs:element name='AppStore'><xs:complexType><xs:sequence><xs:element name='Updates'><xs:complexType><xs:sequence>"
            + "<xs:element name='VisuNetCCUpdate' minOccurs='0' maxOccurs='unbounded'><xs:complexType><xs:sequence>"
            + "<xs:element name='Title' type='Texts'/><xs:element name='Description' type='Texts'/><xs:element name='Changelog' type='Texts'/>"
            + "<xs:element name='URL' type='xs:string'/><xs:element name='Webpage' type='Texts' minOccurs='0'/><xs:element name='Date' type='xs:date'/>"
            + "</xs:sequence><xs:attribute name='Version' type='xs:string' use='required'/><xs:attribute name='EDMNumber' type='xs:string' use='required'/>"
            + "</xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";

        /// <summary>
        /// Bodies served by request path without its leading slash, such as "appstore.zip". A path
        /// not in it gets a 404 with an empty body.
        /// </summary>
        internal readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly X509Certificate2 certificate = TestCertificate.Create();
        /// <summary>
        /// Port 0 lets the system pick a free port. Url reads the real port from LocalEndpoint,
        /// which holds it only after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Read as a field initializer, so it runs before the constructor body writes the test
        /// address. It is null when no value was set, which Dispose takes as a sign to delete the
        /// value rather than restore it.
        /// </summary>
        private readonly object oldUrl = Registry.GetValue(Key, "UpdateUrl", null);
        private readonly IAppStoreService appStore = new AppStoreService();

        /// <summary>
        /// The listener must start before Url reads its port and before ServeAsync accepts on it.
        /// The validation callback applies to the whole process until Dispose clears it, and it
        /// passes a server certificate only when its SHA-1 hash string equals the test
        /// certificate's thumbprint.
        /// </summary>
        public AppStoreServiceTests()
        {
            // The test's own server is the one trusted; the program's download code is unchanged.
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => c.GetCertHashString() == certificate.Thumbprint;
            listener.Start();
            // Not awaited: ServeAsync keeps accepting until Dispose stops the listener.
            Task.Run(ServeAsync);
            Registry.SetValue(Key, "UpdateUrl", Url("appstore.zip"));
        }

        public void Dispose()
        {
            // OpenSubKey gives null when the key is gone, hence the null-conditional call.
            // DeleteValue with false does not throw when the value is already missing.
            if (oldUrl == null)
            {
                using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Dordevel+Quadalio\VisuNetCC6", true))
                {
                    key?.DeleteValue("UpdateUrl", false);
                }
            }
            else
            {
                Registry.SetValue(Key, "UpdateUrl", oldUrl);
            }

            ServicePointManager.ServerCertificateValidationCallback = null;
            // Stopping the listener makes the pending AcceptTcpClientAsync throw, which ends
            // ServeAsync's loop.
            listener.Stop();
            Directory.Delete(dir, true);
        }

        internal string Url(string file) => $"https://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/{file}";

        /// <summary>
        /// A minimal HTTP/1.1 server over TLS: each connection carries one request, answered with a
        /// status line, Content-Length and Connection: close, then the body.
        /// </summary>
        private async Task ServeAsync()
        {
            while (true)
            {
                TcpClient client;
                // Any accept failure, including the one Stop causes, ends the loop.
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }

                // Each connection runs on its own task that nobody awaits, so a slow client does
                // not hold up the next accept.
                _ = Task.Run(async () =>
                {
                    using (client)
                    using (var ssl = new SslStream(client.GetStream()))
                    {
                        // Only TLS 1.2 is offered, with no client certificate and no revocation
                        // check. The server certificate must carry its private key for the
                        // handshake.
                        await ssl.AuthenticateAsServerAsync(certificate, false, SslProtocols.Tls12, false);
                        var reader = new StreamReader(ssl, Encoding.ASCII);
                        // The request line reads like "GET /appstore.zip HTTP/1.1", so the second
                        // space-separated token, without its leading slash, is the key into files.
                        var path = (await reader.ReadLineAsync()).Split(' ')[1].TrimStart('/');
                        // Header lines are read and dropped up to the blank line that ends them.
                        while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }

                        var found = files.TryGetValue(path, out var body);
                        // A missing file leaves body null. The empty array gives the 404 a
                        // Content-Length of 0.
                        body = body ?? new byte[0];
                        var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {(found ? "200 OK" : "404 Not Found")}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
                        await ssl.WriteAsync(head, 0, head.Length);
                        await ssl.WriteAsync(body, 0, body.Length);
                    }
                });
            }
        }

        /// <summary>
        /// The archive must be disposed before ToArray, because it writes its central directory
        /// only then. Each entry's writer is disposed before the next CreateEntry, since a zip in
        /// Create mode allows one open entry at a time.
        /// </summary>
        internal static byte[] Zip(params (string Name, string Content)[] entries)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (var entry in entries)
                    {
                        using (var writer = new StreamWriter(zip.CreateEntry(entry.Name).Open()))
                        {
                            writer.Write(entry.Content);
                        }
                    }
                }

                return stream.ToArray();
            }
        }

        /// <summary>
        /// "{{0}}" in the interpolated string leaves a literal {0} as the URL, which callers fill
        /// with string.Format, for example with Url("update.zip"). date is inserted as given, so
        /// passing "" leaves out the Date element the schema requires. The changelog holds a
        /// backslash and an n, not a line break.
        /// </summary>
        internal static string Update(string version, string date) =>
            $"<VisuNetCCUpdate Version='{version}' EDMNumber='18-{version}'><Title><Text>VisuNet CC {version}</Text><Text lang='xx-XX'>other</Text></Title>"
            + $"<Description><Text>Description</Text></Description><Changelog><Text>line 1\\nline 2</Text></Changelog><URL>{{0}}</URL>{date}</VisuNetCCUpdate>";

        /// <summary>
        /// Replaces the served "appstore.zip", the file the registry address points at, with
        /// AppStore.xml (the updates joined in order) and the schema.
        /// </summary>
        internal void PublishList(params string[] updates) =>
            files["appstore.zip"] = Zip(("AppStore.xml", $"<AppStore xmlns='{Ns}'><Updates>{string.Join("", updates)}</Updates></AppStore>"), ("AppStore.xsd", Xsd));

        [Fact]
        public async Task CheckForUpdates_RefusesAListThatBreaksTheSchema()
        {
            // The only update has no Date element, so the list fails schema validation.
            PublishList(string.Format(Update("7.0.0", ""), Url("update.zip")));

            // ThrowsAsync<Exception> matches the exact type, so the service must throw a plain
            // Exception, not a subtype.
            var ex = await Assert.ThrowsAsync<Exception>(() => appStore.GetCCUpdatesAsync(new Version(6, 1, 0), CancellationToken.None));
            Assert.Equal("Downloaded document is not valid.", ex.Message);
        }
    }
}
