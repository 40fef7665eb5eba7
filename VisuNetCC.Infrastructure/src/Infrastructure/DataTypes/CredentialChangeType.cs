/*
 * Kind of credential change, taken by the credential change message.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public enum CredentialChangeType {
    General,
    Changed
  }
}
