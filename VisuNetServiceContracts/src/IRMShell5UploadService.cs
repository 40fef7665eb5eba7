/*
 * Single-operation upload contract taking a FileUploadMessage; it has no callback and does not
 * require a session.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetServiceContracts
{
	[ServiceContract(
		Name = "IRMShell5UploadService",
		Namespace = "http://vendor.example/VisuNetCC4/Upload/2017/11")]
	public interface IRMShell5UploadService
	{
        #region public methods
		
		[OperationContract]
		Task UploadFileAsync(FileUploadMessage msg);
        
        #endregion
	}
}
