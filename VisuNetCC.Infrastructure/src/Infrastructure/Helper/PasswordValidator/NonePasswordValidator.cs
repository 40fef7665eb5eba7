namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  /// <summary>
  /// No rule: every password passes.
  /// </summary>
  public class NonePasswordValidator : PasswordValidatorBase {
    public override string PasswordPolicy => "None";

    public override string Validate(string password) => null;
  }
}
