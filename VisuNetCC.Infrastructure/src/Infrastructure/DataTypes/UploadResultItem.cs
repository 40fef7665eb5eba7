/*
 * Pairs an upload outcome with a message describing it.
 */
namespace VisuNetCC.Infrastructure.DataTypes {
  public class UploadResultItem {
    public UploadResult Result{get;set;}
    public string Message{get;set;}
  }

}
