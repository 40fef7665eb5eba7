/*
 * Base class for app settings converters. DowngradeApp and UpgradeApp parse the app's SettingsXml
 * into the shared XElement property, let the subclass's Downgrade or Upgrade edit or replace that
 * element, and then write it back to SettingsXml without formatting. The helpers below all act on
 * that property, so they only make sense while one of those calls is running. The AppInformation
 * passed in is changed in place and returned, and the subclass's own return value is ignored.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using VisuNetServiceContracts;

using IoC = VisuNetCC.Infrastructure.IoC;

namespace VisuNetCC.Models.AppVersioning
{
    public abstract class AppConverterBase : IAppConverter
    {
        public abstract Version ConvertsFromVersion { get; }
        public abstract Version ConvertsToVersion { get; }

        protected abstract AppInformation Downgrade(AppInformation appInformation);

        protected abstract AppInformation Upgrade(AppInformation appInformation);

        /// <summary>
        /// Holds only the parsed settings of the current call, and each call replaces it. A
        /// subclass may assign a new root here, and that new root is what gets serialized back.
        /// </summary>
        protected virtual XElement XElement { get; set; }

        public virtual AppInformation DowngradeApp(AppInformation appInformation)
        {
            if (appInformation == null)
            {
                throw new ArgumentNullException(nameof(appInformation));
            }

            // XElement.Parse throws on null or malformed SettingsXml before anything is changed.
            this.XElement = XElement.Parse(appInformation.SettingsXml);

            this.Downgrade(appInformation);

            appInformation.SettingsXml = this.XElement.ToString(SaveOptions.DisableFormatting);

            return appInformation;
        }

        public virtual AppInformation UpgradeApp(AppInformation appInformation)
        {
            if (appInformation == null)
            {
                throw new ArgumentNullException(nameof(appInformation));
            }

            this.XElement = XElement.Parse(appInformation.SettingsXml);

            this.Upgrade(appInformation);

            appInformation.SettingsXml = this.XElement.ToString(SaveOptions.DisableFormatting);

            return appInformation;
        }

        protected void AddXElement(string key)
        {
            this.XElement.Add(new XElement(key));
        }

        protected void AddXElement(string key, string value)
        {
            this.XElement.Add(new XElement(key, value));
        }

        protected void AddXElement(string key, bool value)
        {
            this.XElement.Add(new XElement(key, value));
        }

        protected void AddXElement(string key, int value)
        {
            this.XElement.Add(new XElement(key, value));
        }

        /// <summary>
        /// Removes every direct child with this name, and finding none is a no-op. The string
        /// converts to an XName with no namespace, so elements in a namespace never match.
        /// </summary>
        protected void RemoveXElement(string key)
        {
            this.XElement.Elements().Where((element) => element.Name == key).Remove();
        }

        /// <summary>
        /// Single throws InvalidOperationException when no child, or more than one child, has this
        /// name.
        /// </summary>
        protected void SetXElement(string key, string value)
        {
            this.XElement.Elements().Single((element) => element.Name == key).SetValue(value);
        }

        protected void SetXElement(string key, bool value)
        {
            this.XElement.Elements().Single((element) => element.Name == key).SetValue(value);
        }

        protected void SetXElement(string key, int value)
        {
            this.XElement.Elements().Single((element) => element.Name == key).SetValue(value);
        }
    }
}
