/*
 * Pairs the selected wallpaper and logo with lists of the available ones. Nothing here checks that
 * a selection appears in its list, and either list may be null when not sent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace VisuNetServiceContracts
{
   [DataContract]
   public class ThemeDataContract : IExtensibleDataObject
   {
      [DataMember]
      public String SelectedWallpaper { get; set; }

      [DataMember]
      public List<String> AvailableWallpapers { get; set; }

      [DataMember]
      public String SelectedLogo { get; set; }

      [DataMember]
      public List<String> AvailableLogos { get; set; }

      #region IExtensibleDataObject Members

      [XmlIgnore]
      public ExtensionDataObject ExtensionData { get; set; }

      #endregion
   }
}
