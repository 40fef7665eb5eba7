namespace VisuNetCC.Db.Models;

using System.ComponentModel;

/// <summary>
///     How a user of the program logs in.
/// </summary>
[TypeConverter(typeof(UserTypeConverter))]
public enum UserType
{
    LocalUser,
    ActiveDirectoryUser,
}
