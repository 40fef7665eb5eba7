/*
 * Collects the details of a device's X.509 certificate, with that device's name and host, for a
 * dialog where the user decides whether to allow it. The constructor copies certificate fields
 * into strings, keeps the three error flags passed in and reads the device from the database once.
 * NeverShowDialogAgain is the only property that raises change notification.
 */
using System;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
    using System.Security.Cryptography.X509Certificates;

    using VisuNetCC.Db.Interfaces;

    public class CheckAndAllowCertificateDialogViewModel : ViewModelBase
    {
        private bool neverShowDialogAgain;

        public CheckAndAllowCertificateDialogViewModel(
            X509Certificate2 certificate,
            int deviceId,
            bool hasChainTrustError,
            bool hasNameMismatch,
            bool hasValidTimeError)
        {
            HasChainTrustError = hasChainTrustError;
            HasNameMismatch = hasNameMismatch;
            HasValidTimeError = hasValidTimeError;
            // Shown as "V " plus the certificate's format version, for example "V 3".
            this.Version = $"V {certificate.Version}";
            this.SerialNumber = certificate.SerialNumber;
            this.Thumbprint = certificate.Thumbprint;
            this.IssuerName = certificate.IssuerName.Name;
            this.FriendlyName = certificate.FriendlyName;
            this.SubjectName = certificate.SubjectName.Name;
            this.SignatureAlgorithm = certificate.SignatureAlgorithm.FriendlyName;
            // Both dates use the current culture's short date pattern.
            this.ValidRange = $"{certificate.NotBefore:d} - {certificate.NotAfter:d}";

            // ValidChain is the inverse of HasChainTrustError at construction and is not updated
            // if that flag changes later.
            this.ValidChain = !this.HasChainTrustError;
            this.NeverShowDialogAgain = false;

            // First throws when no device has deviceId. ConnectionString receives the device's
            // host name.
            using (var db = IoC.Instance.Get<IDbProvider>().GetDb())
            {
                var device = db.Devices.First(x => x.Id == deviceId);
                this.DeviceName = device.Name;
                this.ConnectionString = device.HostName;
            }
        }

        public bool HasChainTrustError { get; set; }

        public bool HasNameMismatch { get; set; }

        public bool HasValidTimeError { get; set; }

        public string DeviceName { get; set; }

        public string ConnectionString { get; set; }

        public string Version { get; set; }

        public string SerialNumber { get; set; }

        public string Thumbprint { get; set; }

        public string IssuerName { get; set; }

        public string FriendlyName { get; set; }

        public string SubjectName { get; set; }

        public string SignatureAlgorithm { get; set; }

        public string ValidRange { get; set; }

        public bool ValidChain { get; set; }

        public bool NeverShowDialogAgain
        {
            get
            {
                return this.neverShowDialogAgain;
            }

            set
            {
                if (this.neverShowDialogAgain != value)
                {
                    this.SetProperty(ref this.neverShowDialogAgain, value);
                }
            }
        }
    }
}
