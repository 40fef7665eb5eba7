using System.Linq;

namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  /// <summary>
  /// The smart screen saver PIN: a number between 0 and 99999. No PIN (empty) passes, because it
  /// clears the PIN on the device.
  /// </summary>
  public class SmartScreenSaverPasswordValidator : PasswordValidatorBase {
    public override string PasswordPolicy => "A number between 0 and 99999.";

    public override string Validate(string password) {
      if (string.IsNullOrWhiteSpace(password)) {
        return null;
      }
      return password.Length <= 5 && password.All(c => c >= '0' && c <= '9')
        ? null
        : "The PIN must be a number between 0 and 99999.";
    }
  }
}
