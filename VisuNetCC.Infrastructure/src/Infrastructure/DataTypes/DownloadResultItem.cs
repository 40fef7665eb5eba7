/*
 * Pairs a download outcome with a message describing it.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public class DownloadResultItem {
    public DownloadResult Result{get;set;}
    public string Message{get;set;}
  }

}
