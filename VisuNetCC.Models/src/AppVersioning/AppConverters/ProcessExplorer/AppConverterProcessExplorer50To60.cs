/*
 * Converts Process Explorer app settings between 5.0 and 6.0 by rebuilding the root element.
 * Upgrade turns a root such as <Settings AutoStart="true" UserLevel="2"/> into
 * <ProcessExplorerSettings
 * IsSettingsNode="true"><AutoStart>true</AutoStart><UserLevel>2</UserLevel></ProcessExplorerSettings>
 * and sets the name. Downgrade maps the two child values back to attributes and clears the name.
 * Only these two values carry over: anything else on the old root is dropped, and a missing one
 * throws NullReferenceException.
 */
using System;
using System.Xml.Linq;

using VisuNetServiceContracts;

namespace VisuNetCC.Models.AppVersioning.AppConverters.ProcessExplorer
{
    public class AppConverterProcessExplorer50To60 : AppConverterBase
    {
        public override Version ConvertsFromVersion
        {
            get
            {
                return new Version(5, 0);
            }
        }

        public override Version ConvertsToVersion
        {
            get
            {
                return new Version(6, 0);
            }
        }

        protected override AppInformation Upgrade(AppInformation appInformation)
        {
            var xelement = new XElement("ProcessExplorerSettings");
            xelement.SetAttributeValue("IsSettingsNode", true);
            xelement.Add(new XElement("AutoStart", XElement.Attribute("AutoStart").Value));
            xelement.Add(new XElement("UserLevel", XElement.Attribute("UserLevel").Value));
            XElement = xelement;

            appInformation.Name = "Process Explorer";

            return appInformation;
        }

        protected override AppInformation Downgrade(AppInformation appInformation)
        {
            var xelement = new XElement("Settings");
            xelement.SetAttributeValue("AutoStart", XElement.Element("AutoStart").Value);
            xelement.SetAttributeValue("UserLevel", XElement.Element("UserLevel").Value);

            XElement = xelement;
            appInformation.Name = null;

            return appInformation;
        }
    }
}
