namespace VisuNetCC.Infrastructure.Interfaces {
  /// <summary>
  /// Reversible encryption of the passwords the project stores for devices, as text.
  /// </summary>
  public interface IPasswordEncryptionService {
    string Encrypt(string plainText);
    string Decrypt(string encryptedText);
  }
}
