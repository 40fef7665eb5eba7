/*
 * Round-trips a string dictionary through one XML string. Each pair becomes a var element named by
 * its key, holding a string element with the value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VisuNetCC4.Shared.Services
{
    /// <summary>
    /// Stores a string dictionary as a WDDX packet: a struct of named string variables.
    /// </summary>
    public static class WddxHelpers
    {
        /// <summary>
        /// Duplicate var names make ToDictionary throw, and a var without a string element maps to
        /// null.
        /// </summary>
        public static Dictionary<string, string> GetDictionaryFromString(string wddx)
        {
            return XElement.Parse(wddx)
                .Element("data")
                .Element("struct")
                .Elements("var")
                .ToDictionary(var => (string)var.Attribute("name"), var => (string)var.Element("string"));
        }

        public static string GetStringFromDictionary(Dictionary<string, string> dictionary)
        {
            // A null dictionary writes an empty struct, which reads back as an empty dictionary; a
            // null value writes an empty string element, which reads back as an empty string.
            var packet = new XElement("wddxPacket",
                new XAttribute("version", "1.0"),
                new XElement("header"),
                new XElement("data",
                    new XElement("struct",
                        (dictionary ?? new Dictionary<string, string>()).Select(pair =>
                            new XElement("var", new XAttribute("name", pair.Key), new XElement("string", pair.Value))))));
            // Written without formatting, so the packet is a single line.
            return packet.ToString(SaveOptions.DisableFormatting);
        }
    }
}
