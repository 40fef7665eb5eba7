using System.ComponentModel;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
  [TypeConverter(typeof(VncEncodingEnumConverter))]
  public enum VncEncodingEnum
  {
    /// <summary>
    /// There is no 1 or 3 here, so iterating 0..N or casting an arbitrary int can yield an
    /// undefined member.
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
    /// 0x10 is 16 in decimal, so the codes jump from 9 to 16 and then 17. They are not a contiguous
    /// range.
    /// </summary>
    RFB_ZRLE = 0x10,// Basically Zlib encoding applied to RRE with some modifications. GoodControlLevel6.
    RFB_ZYWRLE = 17,
  }
}
