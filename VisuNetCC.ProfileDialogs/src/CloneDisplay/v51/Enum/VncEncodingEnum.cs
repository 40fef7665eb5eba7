using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v51.Enum
{
  /// <summary>
  /// The numeric values are what is stored and exchanged, so renumbering a member changes the
  /// meaning of existing settings.
  /// </summary>
  [TypeConverter(typeof(VncEncodingEnumConverter))]
  public enum VncEncodingEnum
  {
    /// <summary>
    /// The numbers are sparse (no 1 or 3), so a value cannot be treated as an index into a list of
    /// encodings.
    /// </summary>
    RFB_RAW = 0,    // Raw Pixel data can be sent in arbitrarily-sized chunks in any order. 
    RFB_RRE = 2,    // Rise-and-Run-length Encoding. Number of subrectangles + background colour + subrectangles.
    RFB_CORRE = 4,  // Compact RRE.
    RFB_HEXTILE = 5,// The rectangle is split up into 16x16 tiles, which are always sent in the same order (left to right, top to bottom).
    RFB_ZLIB = 6,   // Zlib CompressLevel0.
    RFB_TIGHT = 7,
    RFB_ZLIBHEX = 8,// Hextile and Zlib encoding combintaion. MaxControlLevel0.
    RFB_ULTRA = 9,  // Fast & RealtimeLow.
    /// <summary>
    /// 0x10 is hex for 16, so the codes run 9, 16, 17 and are not contiguous. Writing it as 10
    /// would give a different code.
    /// </summary>
    RFB_ZRLE = 0x10,// Basically Zlib encoding applied to RRE with some modifications. GoodControlLevel6.
    RFB_ZYWRLE = 17,
  }
}
