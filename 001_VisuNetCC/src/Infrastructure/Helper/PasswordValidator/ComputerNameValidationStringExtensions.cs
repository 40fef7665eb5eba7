namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  public static class ComputerNameValidationStringExtensions {
    // The characters the settings dialogs name in their error text, and the space.
    const string InvalidCharacters = ".\\/:*?\"<>|,~!@#$%^&'(){}_ ";

    public static bool ContainsInvalidCharactersForComputerName(this string computerName) {
      return computerName != null && computerName.IndexOfAny(InvalidCharacters.ToCharArray()) >= 0;
    }
  }
}
