/*
 * Shared machinery for the step converters. UpgradeProfile and DowngradeProfile parse the
 * profile's SettingsXml into the XElement root. They then let the subclass's Upgrade or Downgrade
 * edit that root through the Add, Remove and Set helpers, and serialize it back into SettingsXml
 * without indentation. The helpers depend on XElement having been set by one of these two entry
 * points first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using VisuNetServiceContracts;

namespace VisuNetCC.Models.ProfileVersioning
{
    internal abstract class ProfileConverterBase : IProfileConverter
    {
        public abstract Version ConvertsFromVersion { get; }
        public abstract Version ConvertsToVersion { get; }
        public abstract ProfileInformation Downgrade(ProfileInformation profileInformation);
        public abstract ProfileInformation Upgrade(ProfileInformation profileInformation);
        public virtual XElement XElement { get; set; }

        public virtual ProfileInformation DowngradeProfile(ProfileInformation profileInformation)
        {
            // Downgrade's return value is ignored; its changes reach the caller through XElement
            // and any fields it sets on profileInformation, such as Type.
            XElement = XElement.Parse(profileInformation.SettingsXml);
            Downgrade(profileInformation);
            profileInformation.SettingsXml = XElement.ToString(SaveOptions.DisableFormatting);
            return profileInformation;
        }

        public virtual ProfileInformation UpgradeProfile(ProfileInformation profileInformation)
        {
            XElement = XElement.Parse(profileInformation.SettingsXml);
            Upgrade(profileInformation);
            profileInformation.SettingsXml = XElement.ToString(SaveOptions.DisableFormatting);
            return profileInformation;
        }

        /// <summary>
        /// Appends the child last under the root without checking for an existing one of that name;
        /// bool and int values are written as text such as "false" or "1".
        /// </summary>
        public void AddXElement(string key)
        {
            XElement.Add(new XElement(key));
        }

        public void AddXElement(string key, string value)
        {
            XElement.Add(new XElement(key, value));
        }

        public void AddXElement(string key, bool value)
        {
            XElement.Add(new XElement(key, value));
        }

        public void AddXElement(string key, int value)
        {
            XElement.Add(new XElement(key, value));
        }

        public void RemoveXElement(string key)
        {
            XElement.Elements().Where(element => element.Name == key).Remove();
        }

        public void SetXElement(string key, string value)
        {
            // Single throws unless exactly one direct child has this name, so the element must
            // already exist once.
            XElement.Elements().Single(element => element.Name == key).SetValue(value);
        }

        public void SetXElement(string key, bool value)
        {
            XElement.Elements().Single(element => element.Name == key).SetValue(value);
        }

        public void SetXElement(string key, int value)
        {
            XElement.Elements().Single(element => element.Name == key).SetValue(value);
        }

    }
}
