using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.IdentityModel.Selectors;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Services;

namespace VisuNetCC.ServiceClient
{
  /// <summary>
  /// Validates the service certificate for the channels of one device. Each channel factory gets
  /// its own instance, so it uses the custom validator mode.
  /// </summary>
  public class CertificateValidationService : X509CertificateValidator
  {
    readonly int deviceId;
    readonly IDbProvider dbProvider;
    /// <summary>
    /// Thumbprints the user accepted in the dialog. They are held only in memory for the lifetime
    /// of this instance and are never written to the database.
    /// </summary>
    readonly List<string> temporaryAllowedCertificates = new List<string>();


    public CertificateValidationService(int deviceId)
    {
      this.deviceId = deviceId;
      dbProvider = IoC.Instance.Get<IDbProvider>();
    }


    public override void Validate(X509Certificate2 certificate)
    {
      // This method is called by the WCF framework.
      string computerName;
      string storedThumbprint;
      bool neverShowCertificateWarning;

      // Checked before the database read, so an accepted certificate costs no query on repeated
      // handshakes.
      if (this.temporaryAllowedCertificates.Contains(certificate.Thumbprint))
      {
        Log.Debug(this, $"Certificate temporary allowed in this session.");
        return;
      }        

      using (Db.Db db = this.dbProvider.GetDb())
      {
        // First throws if the device row is missing, so validation ends in an exception rather
        // than passing.
        DeviceModel device = db.Devices.First(x => x.Id == this.deviceId);

        computerName = device.HostName;
        storedThumbprint = device.CertificateThumbprint;
        neverShowCertificateWarning = device.NeverShowCertificateWarningAgain;
      }


      // Case 1: The stored certificate and the certificate of the connection is the same, so all was checked before.
      // We now trust this certificate and take the validation result from the saved info set.
      if (!string.IsNullOrEmpty(storedThumbprint) && string.Equals(storedThumbprint, certificate.Thumbprint, StringComparison.OrdinalIgnoreCase))
      {
        // An empty stored thumbprint never matches, so after ResetNeverShowCertificateWaring the
        // full checks always run.
        Log.Debug(this, "Known Certificate. User allowed it.");
        return;
      }


      // Case 2: The certificate of the connection is new, so we need to check it now and show the dialog to the user!
      bool chainTrustError = true;           // The certificate chain could not be resolved to a trusted root authority.
      bool trustFailure = true;              // The hostname and the CN of the certificate subject does not match.
      bool validityPeriodError;              // The current local date is not within the certificate validity period. System clock wrong? Certificate expired?

      try
      {
        // Verify builds the chain with the default platform policy. Any exception from it is
        // counted as an untrusted chain.
        chainTrustError = !certificate.Verify();
      }
      catch (Exception ex)
      {
        chainTrustError = true;
        Log.Warn(this, "Chain Trust Error.", ex);
      }

      try
      {
        // Only a CN equal to the stored host name, ignoring case, clears trustFailure. A subject
        // with no CN keeps it true. For example, host "plc01" matches "CN=plc01" but not
        // "CN=plc01.local".
        foreach (string part in certificate?.SubjectName?.Name?.Split(','))
        {
          if (part.StartsWith("CN=", StringComparison.OrdinalIgnoreCase) || part.StartsWith("cn=", StringComparison.OrdinalIgnoreCase))
          {
            string cn = part.Substring("CN=".Length);

            if (string.Equals(computerName, cn, StringComparison.OrdinalIgnoreCase))
            {
              trustFailure = false;
              break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.Warn(this, $"Name Mismatch Error", ex);
        trustFailure = true;
      }

      // Compares local time with the certificate bounds, so a wrong system clock also sets this
      // flag.
      validityPeriodError = DateTime.Now < certificate.NotBefore || DateTime.Now > certificate.NotAfter;

      // Only a certificate passing all three checks is accepted without asking the user.
      if (!chainTrustError && !trustFailure && !validityPeriodError)
      {
        return;
      }

      // With the never-show flag set, a failing certificate is rejected without a dialog.
      // Otherwise the result of the command decides.
      if (neverShowCertificateWarning == false && IoC.Instance.Get<ICheckAndAllowCertificateCommand>().Execute(
        certificate, this.deviceId, chainTrustError, trustFailure,
          validityPeriodError))
      {
        // Caches the acceptance so later handshakes on this instance skip the dialog.
        temporaryAllowedCertificates.Add(certificate.Thumbprint);
        return;   // Success Case: User is willing to trust it.
      }

      throw new CertificateValidationException("The RM Shell uses an unknown certificate.");
    }

    /// <summary>
    /// Clears the stored thumbprint and the never-show flag, then announces the device change. The
    /// next validation repeats all checks.
    /// </summary>
    static public void ResetNeverShowCertificateWaring(int deviceId)
    {
      IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();
      IMessenger messageService = IoC.Instance.Get<IMessenger>();

      using (Db.Db db = dbProvider.GetDb())
      {
        DeviceModel device = db.Devices.First(x => x.Id == deviceId);

        device.CertificateThumbprint = null;
        device.NeverShowCertificateWarningAgain = false;

        db.Devices.Update(device);
        db.SaveChanges();
      }

      messageService.Send(new DbDeviceChangedMessage(deviceId, DeviceChangeType.Changed, false));
    }
  }
}
