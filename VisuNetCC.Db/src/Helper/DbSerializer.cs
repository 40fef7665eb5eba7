namespace VisuNetCC.Db.Helper;

using System.IO;
using System.Runtime.Serialization;
using System.Xml;

/// <summary>
///     Stores data contract objects as XML text in the database and reads them back.
/// </summary>
public static class DbSerializer
{
    public static string SerializeObjectToXMLString<TObject>(TObject value)
    {
        using var writer = new StringWriter();
        using (var xmlWriter = XmlWriter.Create(writer))
        {
            new DataContractSerializer(typeof(TObject)).WriteObject(xmlWriter, value);
        }

        return writer.ToString();
    }

    public static TObject DeserializeObjectFromXMLString<TObject>(string xml)
    {
        using var reader = XmlReader.Create(new StringReader(xml));
        return (TObject)new DataContractSerializer(typeof(TObject)).ReadObject(reader);
    }
}
