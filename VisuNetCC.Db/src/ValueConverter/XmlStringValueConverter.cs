namespace VisuNetCC.Db.ValueConverter;

using Helper;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

/// <summary>
///     Converts a <see cref="TObject" /> to a <see cref="string" /> and the other way around.
///     This is used as sqlite does not support complex data types and EF is to dumb to recognize it.
/// </summary>
public class XmlStringValueConverter<TObject> : ValueConverter<TObject, string>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="XmlStringValueConverter{TObject}" /> class.
    /// </summary>
    public XmlStringValueConverter()
        : base(x => DbSerializer.SerializeObjectToXMLString(x),
            x => DbSerializer.DeserializeObjectFromXMLString<TObject>(x)) { }
}
