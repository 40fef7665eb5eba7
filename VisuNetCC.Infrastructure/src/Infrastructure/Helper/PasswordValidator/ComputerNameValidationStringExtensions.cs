using System.Linq;

namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  public static class ComputerNameValidationStringExtensions {
    // The characters the settings dialogs name in their error text, and the space.
    const string InvalidCharacters = ".\\/:*?\"<>|,~!@#$%^&'(){}_ ";

    public static bool ContainsInvalidCharactersForComputerName(this string computerName) {
      return computerName != null && computerName.IndexOfAny(InvalidCharacters.ToCharArray()) >= 0;
    }

    public static bool ContainsAllNumbers(this string computerName) {
      return !string.IsNullOrEmpty(computerName) && computerName.All(char.IsDigit);
    }

    // Single-word names Windows reserves and refuses as a computer name.
    static readonly string[] ReservedWords = {
      "ANONYMOUS", "BATCH", "BUILTIN", "DIALUP", "INTERACTIVE", "INTERNET", "LOCAL", "NETWORK", "NULL",
      "PROXY", "RESTRICTED", "SELF", "SERVER", "SERVICE", "SYSTEM", "USERS", "WORLD"
    };

    public static bool IsReservedComputerNameWord(this string computerName) {
      return computerName != null && ReservedWords.Contains(computerName.ToUpperInvariant());
    }
  }
}
