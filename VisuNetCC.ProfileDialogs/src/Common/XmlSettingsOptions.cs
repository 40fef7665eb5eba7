using System;
  
namespace VisuNetCC.ProfileDialogs.Common
{
  /// <summary>
  /// Because of [Flags], values combine bitwise, e.g. Encrypted | Optional = 1 + 8 = 9. Each new
  /// member needs its own unused power of two.
  /// </summary>
  [Flags()]
  public enum XmlSettingsOptions
  {
    /// <summary>
    /// Defines if the file should be deciphered (PGPAPI)
    /// </summary>
    Encrypted = 1,
    /// <summary>
    /// Defines if the file should be loaded before the Server settings
    /// </summary>
    LoadFirst = 2,
    /// <summary>
    /// LoadFirst and LoadLast are separate bits, so nothing in the type itself stops both being set
    /// at once.
    /// </summary>
    LoadLast = 4,
    /// <summary>
    /// Defines if the file is defined as Optionnal. A FileNotFoundException will be catched.
    /// </summary>
    Optional = 8
  }
}
