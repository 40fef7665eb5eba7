using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v12
{
  [TypeConverter(typeof(VncEncodingEnumConverter))]
  public enum VncEncodingEnum
  {
    RFB_RAW = 0,    // Raw Pixel data can be sent in arbitrarily-sized chunks in any order. 
    RFB_RRE = 2,    // Rise-and-Run-length Encoding. Number of subrectangles + background colour + subrectangles.
    RFB_CORRE = 4,  // Compact RRE.
    RFB_HEXTILE = 5,// The rectangle is split up into 16x16 tiles, which are always sent in the same order (left to right, top to bottom).
    RFB_ZLIB = 6,   // Zlib CompressLevel0.
    RFB_TIGHT = 7,
    RFB_ZLIBHEX = 8,// Hextile and Zlib encoding combintaion. MaxControlLevel0.
    RFB_ULTRA = 9,  // Fast & RealtimeLow.
    /// <summary>
    /// 0x10 equals 16, not 10, so the member after RFB_ULTRA = 9 is 16 and RFB_ZYWRLE = 17 follows
    /// it.
    /// </summary>
    RFB_ZRLE = 0x10,// Basically Zlib encoding applied to RRE with some modifications. GoodControlLevel6.
    RFB_ZYWRLE = 17,
  }
}
