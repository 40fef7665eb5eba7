using System.ServiceModel;

namespace VisuNetServiceContracts
{
	/// <summary>
	/// Callback contract of IRMShell4Service. The client calls nothing back on it and opens that
	/// service with a plain ChannelFactory, which WCF allows only while the callback contract has no
	/// operations.
	/// </summary>
	[ServiceContract]
	public interface IRMShell4ServiceCallback
	{
	}
}
