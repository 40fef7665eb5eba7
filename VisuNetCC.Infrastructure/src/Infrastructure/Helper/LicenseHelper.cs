using System.Linq;
using System.Text;

namespace VisuNetCC.Infrastructure.Helper {
  public class LicenseHelper {
    /// <summary>
    /// One form for every way a key is typed or stored: letters and digits only, upper case,
    /// in blocks of four joined by '-', e.g. "ab12 cd34-ef56" gives "AB12-CD34-EF56".
    /// </summary>
    public static string NormalizeLicenseKey(string licenseKey) {
      var characters = (licenseKey ?? string.Empty).Where(char.IsLetterOrDigit).Select(char.ToUpperInvariant).ToArray();
      var result = new StringBuilder();
      for (int i = 0; i < characters.Length; i++) {
        if (i > 0 && i % 4 == 0) {
          result.Append('-');
        }
        result.Append(characters[i]);
      }
      return result.ToString();
    }
  }
}
