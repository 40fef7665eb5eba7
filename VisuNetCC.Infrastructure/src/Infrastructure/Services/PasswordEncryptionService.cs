using System;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC4.Shared.Helper;

namespace VisuNetCC.Infrastructure.Services {
  /// <summary>
  /// AES encryption of the shared helper, kept as Base64 text, the form the device settings
  /// store their passwords in.
  /// </summary>
  public class PasswordEncryptionService : IPasswordEncryptionService {
    public string Encrypt(string plainText) {
      return Convert.ToBase64String(AesEncryption.EncryptStringToBytes(plainText));
    }

    public string Decrypt(string encryptedText) {
      // A setting that holds no password (null) reads as an empty one.
      return AesEncryption.DecryptStringFromBytes(Convert.FromBase64String(encryptedText ?? string.Empty));
    }
  }
}
