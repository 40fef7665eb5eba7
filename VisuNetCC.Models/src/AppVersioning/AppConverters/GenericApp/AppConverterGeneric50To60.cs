/*
 * Converts generic app data between versions 5.0 and 6.0. In 5.0, the settings XML is held as text
 * inside a Settings element. In 6.0, it is the element itself, flagged with IsSettingsNode.
 */
namespace VisuNetCC.Models.AppVersioning.AppConverters.GenericApp;

using System.Xml.Linq;
using VisuNetServiceContracts;

public class AppConverterGeneric50To60 : AppConverterBase {
    public override System.Version ConvertsFromVersion => new(5, 0);

    public override System.Version ConvertsToVersion => new(6, 0);

    protected override AppInformation Upgrade(AppInformation appInformation) {
        // The 5.0 text is parsed into a real element; parsing throws if that text is not
        // well-formed XML.
        string containedXmlString = this.XElement.Value;
        this.XElement = XElement.Parse(containedXmlString);
        this.XElement.SetAttributeValue("IsSettingsNode", true);

        // A missing Name child makes this throw.
        appInformation.Name = this.XElement.Element("Name")!.Value;

        return appInformation;
    }

    protected override AppInformation Downgrade(AppInformation appInformation) {
        // The flag is removed before serializing so the 5.0 text does not carry the 6.0 attribute.
        this.XElement.Attribute("IsSettingsNode")!.Remove();
        string containedXmlString = this.XElement.ToString();
        this.XElement = new XElement("Settings");
        this.XElement.Value = containedXmlString;

        appInformation.Name = null;

        return appInformation;
    }
}
