/*
 * Exception types of the program. Each derives straight from Exception and adds no properties, so
 * catch blocks tell them apart by type alone and read only Message and, where a constructor takes
 * one, InnerException.
 */
using System;

namespace VisuNetCC.Infrastructure.Exceptions {
  public class AppTemplateProviderException : Exception {
    public AppTemplateProviderException(string message) : base(message) { }
  }

  public class CertificateValidationException : Exception {
    public CertificateValidationException(string message) : base(message) { }
  }

  public class CloneDeviceException : Exception {
    public CloneDeviceException(string message) : base(message) { }
  }

  public class CreateProjectCommandCouldNotGetFileException : Exception {
    public CreateProjectCommandCouldNotGetFileException(string message) : base(message) { }
  }

  public class CredentialWizardItemNotFoundException : Exception {
    public CredentialWizardItemNotFoundException(string message) : base(message) { }
  }

  /// <summary>
  /// This exception and the project-does-not-exist one require the underlying exception, which
  /// keeps the original cause in InnerException.
  /// </summary>
  public class DbProjectServiceInvalidPasswordException : Exception {
    public DbProjectServiceInvalidPasswordException(string message, Exception innerException) : base(message, innerException) { }
  }

  /// <summary>
  /// Unlike the other two project service exceptions, this one takes a message only.
  /// </summary>
  public class DbProjectServiceOverrideException : Exception {
    public DbProjectServiceOverrideException(string message) : base(message) { }
  }

  public class DbProjectServiceProjectDoesNotExistException : Exception {
    public DbProjectServiceProjectDoesNotExistException(string message, Exception innerException) : base(message, innerException) { }
  }

  public class FirmwareUpdateException : Exception {
    public FirmwareUpdateException(string message) : base(message) { }
  }

  public class FunctionStepException : Exception {
    public FunctionStepException(string message) : base(message) { }
  }

  public class LicenseManagerItemFactoryInvalidDataException : Exception {
    public LicenseManagerItemFactoryInvalidDataException(string message) : base(message) { }
  }

  public class LicenseServiceAssignFailedException : Exception {
    public LicenseServiceAssignFailedException(string message) : base(message) { }
  }

  public class LicenseServiceInvalidLicenseException : Exception {
    public LicenseServiceInvalidLicenseException(string message) : base(message) { }
    /// <summary>
    /// This constructor also keeps the underlying cause; the first one leaves InnerException null.
    /// </summary>
    public LicenseServiceInvalidLicenseException(string message, Exception innerException) : base(message, innerException) { }
  }

  public class LicenseServiceUnassignFailedException : Exception {
    public LicenseServiceUnassignFailedException(string message) : base(message) { }
  }

  /// <summary>
  /// The device at the given host name gave no service metadata.
  /// </summary>
  public class MetadataNotFoundException : Exception {
    /// <summary>
    /// The message is built from the host name alone; for example, dev01 gives "No service metadata
    /// found at dev01."
    /// </summary>
    public MetadataNotFoundException(string hostname) : base($"No service metadata found at {hostname}.") { }
  }

  public class OpenProjectCommandCouldNotGetFileException : Exception {
    public OpenProjectCommandCouldNotGetFileException(string message) : base(message) { }
  }

  /// <summary>
  /// Like the project service exceptions above, this one requires an inner exception.
  /// </summary>
  public class UnknownTypeDeviceItemFactoryException : Exception {
    public UnknownTypeDeviceItemFactoryException(string message, Exception innerException) : base(message, innerException) { }
  }

  public class UserInvalidPasswordException : Exception {
    public UserInvalidPasswordException(int userId, string message) : base(message) { }
  }

  public class UserNotFoundException : Exception {
    public UserNotFoundException(int userId, string message) : base(message) { }
  }

  public class UserSingleSignOnException : Exception {
    /// <summary>
    /// The only user exception that also keeps an inner exception.
    /// </summary>
    public UserSingleSignOnException(int userId, string message, Exception innerException) : base(message, innerException) { }
  }
}
