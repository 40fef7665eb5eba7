/*
 * Requires a factory reset password of at least MinimumLength characters, and treats null as empty
 * so it fails.
 */
namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  public class FactoryResetPasswordValidator : PasswordValidatorBase {
    const int MinimumLength = 6;

    public override string PasswordPolicy => $"At least {MinimumLength} characters.";

    /// <summary>
    /// For example, "abcde" (5 characters) fails and "abcdef" (6 characters) passes.
    /// </summary>
    public override string Validate(string password) =>
      (password ?? string.Empty).Length < MinimumLength
        ? $"The factory reset password has to be at least {MinimumLength} characters long."
        : null;
  }
}
