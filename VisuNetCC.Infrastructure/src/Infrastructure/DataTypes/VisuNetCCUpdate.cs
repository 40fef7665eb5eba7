/*
 * Holds the details of one update release: version, number, texts, links and date. The constructor
 * sets them once, and the private setters leave them read-only for everyone else.
 */
using System;

namespace VisuNetCC.Infrastructure.DataTypes {
  public class VisuNetCCUpdate {
    /// <summary>
    /// The parameter order differs from the property order: version comes before edmNumber, and
    /// date fills the DateTime property.
    /// </summary>
    public VisuNetCCUpdate(Version version, string edmNumber, string title, string description, string changeLog, string url, string webpage, DateTime date) {
      Version = version;
      EdmNumber = edmNumber;
      Title = title;
      Description = description;
      ChangeLog = changeLog;
      Url = url;
      Webpage = webpage;
      DateTime = date;
    }
    public string EdmNumber { get; private set; }
    public Version Version { get; private set; }
    public string Title { get; private set; }
    public string Description { get; private set; }
    public string ChangeLog { get; private set; }
    public string Url { get; private set; }
    public string Webpage { get; private set; }
    public DateTime DateTime { get; private set; }
  }
}
