namespace VisuNetCC.Infrastructure.Helper.PasswordValidator {
  /// <summary>
  /// A password rule set: PasswordPolicy describes it for the user, Validate gives null for a
  /// password that follows it and else the reason it does not.
  /// </summary>
  public abstract class PasswordValidatorBase {
    public abstract string PasswordPolicy { get; }

    public abstract string Validate(string password);
  }
}
