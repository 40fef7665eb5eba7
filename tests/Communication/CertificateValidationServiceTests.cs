/*
 * Runs the certificate decision for a stored device against a migrated project database in a temp
 * folder. The test class is also the dialog service and the dispatcher that the IoC kernel hands
 * to the real CheckAndAllowCertificateCommand. It records each dialog's view model and clicks the
 * default or cancel button as allows says. It runs dispatched actions at once, so the decision is
 * complete when Validate returns. Each test adds a device with AddDevice and builds a
 * CertificateValidationService for its id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using VisuNetCC.Commands;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.ServiceClient;
using Xunit;

namespace VisuNetCC.Tests.Communication
{
    /// <summary>
    /// The decision on a device's server certificate: a pinned thumbprint passes, a certificate with errors
    /// goes to the user (the real command, the user answering its dialog), whose Allow pins it.
    /// </summary>
    public class CertificateValidationServiceTests : IDisposable, IDialogService, IDispatcher
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly DbProvider provider = new DbProvider();
        /// <summary>
        /// View models of the certificate dialogs shown, in order. Empty means the decision was
        /// made without asking.
        /// </summary>
        private readonly List<CheckAndAllowCertificateDialogViewModel> asked = new List<CheckAndAllowCertificateDialogViewModel>();
        /// <summary>
        /// False means the user cancels each dialog; true means the user clicks its default button.
        /// </summary>
        private bool allows;

        public CertificateValidationServiceTests()
        {
            provider.ConfigureDbProvider(Path.Combine(dir, "devices.pfcc6"), "secret");
            new DbInitializer(provider).MigrateDb();
            var kernel = IoC.Instance.Kernel;
            // Rebind replaces the bindings on the program's shared kernel, so the service and
            // command resolve this database and this class.
            kernel.Rebind<IDbProvider>().ToConstant(provider);
            kernel.Rebind<IMessenger>().ToConstant(new Messenger());
            kernel.Rebind<IDialogService>().ToConstant(this);
            kernel.Rebind<IDispatcher>().ToConstant(this);
            kernel.Rebind<ICheckAndAllowCertificateCommand>().To<CheckAndAllowCertificateCommand>();
        }

        public void Dispose() => Directory.Delete(dir, true);

        UICommand IDialogService.ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel)
        {
            // The cast throws for any other kind of dialog. Single needs exactly one default and
            // one cancel command among the buttons.
            asked.Add((CheckAndAllowCertificateDialogViewModel)viewModel);
            return dialogCommands.Single(c => allows ? c.IsDefault : c.IsCancel);
        }

        /// <summary>
        /// Actions run at once on the calling thread.
        /// </summary>
        void IDispatcher.Invoke(Action action) => action();

        void IDispatcher.BeginInvoke(Action action) => action();

        Task IDispatcher.InvokeAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }

        /// <summary>
        /// SaveChanges fills in the generated id. A null thumbprint means no certificate is pinned
        /// yet.
        /// </summary>
        private int AddDevice(string hostName, string thumbprint = null)
        {
            var device = new DeviceModel { Name = "device", HostName = hostName, Port = 8023, CertificateThumbprint = thumbprint };
            using (var db = provider.GetDb())
            {
                db.Devices.Add(device);
                db.SaveChanges();
            }

            return device.Id;
        }

        [Fact]
        public void StoredThumbprint_IsAcceptedWithoutAsking()
        {
            var certificate = TestCertificate.Create();

            // The pinned thumbprint is stored in lower case while Thumbprint is upper-case hex, so
            // the test expects the match to ignore case.
            new CertificateValidationService(AddDevice("rm1.example", certificate.Thumbprint.ToLowerInvariant())).Validate(certificate);

            Assert.Empty(asked);
        }

        [Fact]
        public void UntrustedChain_IsRefusedWhenTheUserCancels()
        {
            var certificate = TestCertificate.Create();

            // The host name differs from the certificate's rm1.example only in case, and the
            // dialog is expected to show no name mismatch. The self-signed chain is untrusted, so
            // cancelling makes Validate throw.
            Assert.Throws<CertificateValidationException>(() => new CertificateValidationService(AddDevice("RM1.example")).Validate(certificate));

            var dialog = Assert.Single(asked);
            Assert.True(dialog.HasChainTrustError);
            Assert.False(dialog.HasNameMismatch);
            Assert.False(dialog.HasValidTimeError);
        }

        [Fact]
        public void FreshCertificate_IsWithinItsValidityWhereLocalTimeIsAheadOfUtc()
        {
            // The test certificate valid from this second on: only its dates change, its signature is not checked.
            var raw = TestCertificate.Create().RawData;
            // ISO-8859-1 maps each byte to one char, so an index in der is the same index in raw.
            // NotBefore in UTC, written as the 13-character UTCTime yyMMddHHmmss followed by Z, is
            // found and overwritten in place with the current UTC time of the same length.
            var der = Encoding.GetEncoding("ISO-8859-1").GetString(raw);
            Encoding.ASCII.GetBytes(DateTime.UtcNow.ToString("yyMMddHHmmss'Z'")).CopyTo(raw, der.IndexOf(TestCertificate.Create().NotBefore.ToUniversalTime().ToString("yyMMddHHmmss'Z'")));
            var zone = Environment.GetEnvironmentVariable("TZ");
            // Etc/GMT-14 is 14 hours ahead of UTC, since the sign in Etc zone names is reversed.
            // ClearCachedData makes TimeZoneInfo read the changed zone.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT-14");
            TimeZoneInfo.ClearCachedData();
            try
            {
                // The chain is still untrusted and the user cancels, so Validate throws; the check
                // that matters is the dialog's time flag.
                Assert.Throws<CertificateValidationException>(() => new CertificateValidationService(AddDevice("rm1.example")).Validate(new X509Certificate2(raw)));
            }
            finally
            {
                // Restored in finally, so the old zone is back even when the assertion fails.
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }

            // A certificate valid from this second on must not be flagged as not yet valid,
            // although local time reads 14 hours later.
            Assert.False(Assert.Single(asked).HasValidTimeError);
        }

        [Fact]
        public void HostNameMismatch_AllowedByTheUser_IsPinnedForTheDevice()
        {
            var certificate = TestCertificate.Create();
            var deviceId = AddDevice("rm2.example");
            allows = true;

            // The first call asks, and the user's Allow pins the thumbprint. The second call
            // passes on the pinned value, so only one dialog is recorded.
            new CertificateValidationService(deviceId).Validate(certificate);
            new CertificateValidationService(deviceId).Validate(certificate);

            Assert.True(Assert.Single(asked).HasNameMismatch);
            using (var db = provider.GetDb())
            {
                Assert.Equal(certificate.Thumbprint, db.Devices.Single(x => x.Id == deviceId).CertificateThumbprint);
            }
        }
    }
}
