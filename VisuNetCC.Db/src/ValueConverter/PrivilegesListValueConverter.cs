namespace VisuNetCC.Db.ValueConverter;

using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Models;
using VisuNetCC.Infrastructure.DataTypes;

/// <summary>
///     Converts a <see cref="List{T}" /> of Privileges to a <see cref="string" /> and the other way around.
///     This is used as sqlite does not support list of data type and EF is to dumb to recognize it.
/// </summary>
public class PrivilegesListValueConverter : ValueConverter<List<Privilege>, string>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="PrivilegesListValueConverter" /> class.
    /// </summary>
    public PrivilegesListValueConverter()
        : base(x => PrivilegeListToString(x), x => StringToPrivilegeList(x))
    {
    }

    /// <summary>
    ///     Converts a <see cref="UserGroupModel" />privilege list to a string to save it in the database.
    /// </summary>
    /// <param name="value">The list to convert.</param>
    /// <returns>The converted list.</returns>
    private static string PrivilegeListToString(List<Privilege> value)
    {
        // Empty lists are converted to empty strings.
        if (value.Count <= 0)
        {
            // An empty list is stored as an empty string, and an empty string reads back as an
            // empty list.
            return string.Empty;
        }

        // The enum values are stored as numbers joined by semicolons, for example a list of the
        // values 1, 3 and 7 is saved as "1;3;7", so renumbering Privilege changes the meaning of
        // saved rows.
        return string.Join(";", value.Cast<int>().Select(y => y.ToString()));
    }

    /// <summary>
    ///     Converts a string <see cref="UserGroupModel" />privilege list to the object.
    /// </summary>
    /// <param name="value">The string to convert.</param>
    /// <returns>The converted list.</returns>
    private static List<Privilege> StringToPrivilegeList(string value)
    {
        // Empty strings are converted to empty lists.
        if (string.IsNullOrEmpty(value))
        {
            // This returns a new list, so an empty stored value is never read back as null.
            return new();
        }

        // Convert the string to a proper list.
        return value.Split(';').Select(y => (Privilege)int.Parse(y)).ToList();
    }
}
