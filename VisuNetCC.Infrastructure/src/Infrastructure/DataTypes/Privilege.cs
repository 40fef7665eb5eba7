namespace VisuNetCC.Infrastructure.DataTypes {
  /// <summary>
  /// Rights of a user group. The values are stored in the project as numbers, so members are
  /// only ever added at the end.
  /// </summary>
  public enum Privilege {
    AdministerUsers = 1,
    ChangeProjectPassword,
    Configuration,
    CredentialsWizard,
    EditUsers,
    ExportDataToCsvFile,
    FirmwareUpdate,
    FullFeatureUser,
    LicensePage,
    ManageDevices,
    ProfileAdministration,
    RMAppDevice,
    ReadWriteDevices,
    RemoteInteraction,
    ShutdownDevice,
    UserManagement
  }
}
