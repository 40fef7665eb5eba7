/*
 * Accepts any password that is neither null nor empty, so a password of spaces only passes.
 */
namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  public class DefaultPasswordValidator : PasswordValidatorBase {
    public override string PasswordPolicy => "The password must not be empty.";

    public override string Validate(string password) =>
      string.IsNullOrEmpty(password) ? "The password cannot be empty." : null;
  }
}
