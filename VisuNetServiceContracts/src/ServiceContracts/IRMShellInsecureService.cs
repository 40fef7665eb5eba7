/*
 * Session-required contract with one operation that returns InsecureShellInformation, without
 * callback or fault contracts.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace VisuNetServiceContracts.ServiceContracts
{
    [ServiceContract(Namespace = "http://vendor.example/VisuNetCC4/Insecure", SessionMode = SessionMode.Required, Name = "IRMShellInsecureService")]
    public interface IRMShellInsecureService
    {
        [OperationContract]
        Task<InsecureShellInformation> GetShellInformation();
    }
}
