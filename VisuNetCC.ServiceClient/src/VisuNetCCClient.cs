/*
 * Builds WCF clients for a device stored in the database. It reads the device's host and port,
 * downloads the service metadata from an unsecured mex endpoint, imports the endpoints and picks
 * the one whose contract matches the requested interface. Factories for the secured contracts
 * attach a CertificateValidationService for the device. On hosts that publish the insecure
 * section, a probe channel first reads the protocol revision to choose between Windows and basic
 * authentication. The Using helpers run a caller's action on a channel and, on failure, abort a
 * faulted channel or close one that is still usable, then rethrow. A UDP announcement host can
 * also be started and stopped.
 */
using System;
using VisuNetCC.Infrastructure;

using System.Linq;
using System.Threading.Tasks;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetServiceContracts.ServiceContracts;
using VisuNetRMShell4ServiceClient.Interfaces;

using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.ServiceModel.Security;
using System.ServiceModel.Security.Tokens;
using System.IdentityModel.Selectors;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Models;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Models.Interfaces;
using VisuNetCC.Db.Exceptions;
using VisuNetCC.Models;
using VisuNetServiceContracts;
using VisuNetCC.Infrastructure.Services;

namespace VisuNetCC.ServiceClient
{
  public static class VisuNetCCClient
  {
    /// <summary>
    /// One announcement service instance is shared by every host that StartAnnouncementService
    /// opens, and it is exposed statically so callers can reach its announcement events.
    /// </summary>
    static public AnnouncementService AnnouncementService { get; } = new AnnouncementService();
    /// <summary>
    /// This field is null while stopped, and Start and Stop use it as the running flag.
    /// </summary>
    static ServiceHost announcementServiceHost;

    /// <summary>
    /// Loads the device with its credentials, fetches the metadata and decides the authentication
    /// mode. It then returns an IRMShell4ServiceClient channel with credentials, send timeout and
    /// reader quotas set.
    /// </summary>
    public static async Task<IRMShell4ServiceClient> CreateServiceClient(int deviceId)
    {      
      ICredentialExtractionService credentialExtractionService = IoC.Instance.Get<ICredentialExtractionService>();
      IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();

      DeviceModel device;

      using (Db.Db db = dbProvider.GetDb())
      {
        device = await db.Devices
          .Include(x => x.Credentials)
          .FirstAsync(x => x.Id == deviceId);
      }

      if (device == null)
      {        
        Log.Error("VisuNetCCClient", $"Could not find device inside db. { deviceId }");

        throw new DbDeviceNotFoundException("Could not find device in the db.", deviceId);
      }

      string hostname = device.HostName;

      // GetMetadataFromHostAsync logs its own errors and returns null, and that null is turned
      // into a MetadataNotFoundException naming the host.
      MetadataSet metadata = await GetMetadataFromHostAsync(deviceId);

      if (metadata == null)
      {
        throw new MetadataNotFoundException(hostname);
      }

      // The imported endpoint collection is reused both for the insecure probe and for the main
      // contract.
      ServiceEndpointCollection serviceEndpoints = GetEndpointsFromMetadata(metadata);

      // Optional: only in Shell6 we have the new authentication proceed.
      AuthenticationModeEnum authenticationMode = AuthenticationModeEnum.BasicAuthentication;

      // The probe runs only when the metadata contains the insecure-service section; otherwise
      // basic authentication stays selected.
      if (HasShell6InsecureNamespace(metadata))
      {
        // The probe factory uses certificate validation mode None, so the device's
        // CertificateValidationService, with its user prompt, is not involved in this call.
        ChannelFactory<IRMShellInsecureService> insecureShellFactory = CreateInsecureChannelFactory<IRMShellInsecureService>(serviceEndpoints);
        IRMShellInsecureService insecureChannel = insecureShellFactory.CreateChannel();
        InsecureShellInformation insecureInformation;

        // On success the probe channel and its factory are closed gracefully. On any failure both
        // are aborted and the exception propagates, so CreateServiceClient fails rather than
        // falling back to basic authentication.
        try
        {
          insecureInformation = await insecureChannel.GetShellInformation();
          ((IClientChannel)insecureChannel).Close();
          insecureShellFactory.Close();
        }
        catch (Exception)
        {
          ((IClientChannel)insecureChannel).Abort();
          insecureShellFactory.Abort();
          throw;
        }

        // The protocol revision and backend version reported by the host decide whether the
        // Windows authentication mechanism is supported.
        VersionCapabilityTester versionTester = new VersionCapabilityTester(insecureInformation.ProtocolRevision, insecureInformation.ShellBackendVersion);

        authenticationMode = versionTester.SupportsWindowsAuthenticationMechanism()
          ? AuthenticationModeEnum.WindowsAuthentication
          : AuthenticationModeEnum.BasicAuthentication;
      }
      else
      {
        authenticationMode = AuthenticationModeEnum.BasicAuthentication;
      }

      // The chosen mode is recorded for this device before the user name and password are read
      // from the same service.
      credentialExtractionService.SetAuthenticationMechanism(deviceId, authenticationMode);

      // Create a ChannelFactory and a client for the RMShell4ServiceClient service.
      ChannelFactory<IRMShell4ServiceClient> channelFactory = CreateChannelFactory<IRMShell4ServiceClient>(serviceEndpoints, deviceId);

      // Credentials are assigned before CreateChannel, because WCF makes factory credentials
      // read-only once the factory is opened.
      channelFactory.Credentials.UserName.UserName = credentialExtractionService.GetUserName(deviceId);
      channelFactory.Credentials.UserName.Password = credentialExtractionService.GetPassword(deviceId);

      // ConnectionTimeout is taken as seconds and replaces the five-minute send timeout set in
      // GetEndpointForServiceInterface.
      channelFactory.Endpoint.Binding.SendTimeout = TimeSpan.FromSeconds(VisuNetCCSettingsService.Instance.ConnectionTimeout);

      // The binding is a CustomBinding when GetEndpointForServiceInterface rewrote a buffered
      // NetTcpBinding or when the metadata describes one, and each binding kind exposes its quotas
      // differently.
      if (channelFactory.Endpoint.Binding is NetTcpBinding netTcpBinding)
      {
        // Lifting the string length quota stops the reader from rejecting messages that contain
        // very long strings.
        netTcpBinding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
      }
      else if (channelFactory.Endpoint.Binding is CustomBinding customBinding)
      {
        // Find the transport binding element and set the MaxBufferSize property.
        var transport = customBinding.Elements.Find<TcpTransportBindingElement>();

        // Transport size limits are raised only if the custom stack actually contains a TCP
        // transport element.
        if (transport != null)
        {
          transport.MaxBufferSize = int.MaxValue;
          transport.MaxReceivedMessageSize = int.MaxValue;
        }

        // Only the first encoder found is adjusted, checked in the order text, MTOM, binary.
        var messageEncoding = customBinding.Elements.Find<TextMessageEncodingBindingElement>();

        if (messageEncoding != null)
        {
          messageEncoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
        }
        else
        {
          var mtomMessageEncoding = customBinding.Elements.Find<MtomMessageEncodingBindingElement>();

          if (mtomMessageEncoding != null)
          {
            mtomMessageEncoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
          }
          else
          {
            var binaryMessageEncoding = customBinding.Elements.Find<BinaryMessageEncodingBindingElement>();

            if (binaryMessageEncoding != null)
            {
              binaryMessageEncoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            }
          }
        }
      }

      // The channel is returned unopened; WCF opens it implicitly on the first call, and closing
      // it is left to the caller.
      return channelFactory.CreateChannel();
    }

    /// <summary>
    /// Returns early while a host already exists. Opening the host starts listening for UDP online
    /// and offline announcements, which are handed to AnnouncementService.
    /// </summary>
    public static void StartAnnouncementService()
    {
      if (announcementServiceHost != null)
      {
        return;
      }

      announcementServiceHost = new ServiceHost(AnnouncementService);
      announcementServiceHost.AddServiceEndpoint(new UdpAnnouncementEndpoint());
      announcementServiceHost.Open();
    }

    /// <summary>
    /// Does nothing when already stopped. The field is cleared so that a later Start creates a
    /// fresh host, since a closed ServiceHost cannot be reopened.
    /// </summary>
    public static void StopAnnouncementService()
    {
      if (announcementServiceHost == null)
      {
        return;
      }

      announcementServiceHost.Close();
      ((IDisposable)announcementServiceHost).Dispose();
      announcementServiceHost = null;
    }

    /// <summary>
    /// Perform the given action on the RMShell4ServiceClient serviceclient, 
    /// making sure to abort in case of an exception; otherwise close the 
    /// client.
    /// </summary>
    public static async Task UsingServiceClient(IRMShell4ServiceClient client, TimeSpan sendTimeout, Func<IRMShell4ServiceClient, Task> action)
    {
      // On failure a faulted channel is aborted, because Close would throw on it, while a channel
      // that is neither faulted nor closed is closed gracefully.
      try
      {
        await action(client);
      }
      catch (Exception)
      {
        // The as-cast relies on the proxy also implementing IClientChannel, as channels created by
        // ChannelFactory do.
        IClientChannel channel = client as IClientChannel;

        if (channel.State == CommunicationState.Faulted)
        {
          channel.Abort();
        }
        else if (channel.State != CommunicationState.Closed)
        {
          Log.Debug(client, $"Client Communication Status: {channel.State}");
          channel.Close();
        }

        // throw; rethrows the original exception with its stack trace intact.
        throw;
      }
    }

    /// <summary>
    /// Runs the action on a duplex maintenance channel. The action receives the InstanceContext
    /// holding the RMShell4MaintenanceServiceCallback, so it can subscribe to UpdateStatusChanged,
    /// and the device id is passed through as well.
    /// </summary>
    public static async Task UsingMaintenanceServiceClientAsync(int deviceId, Func<IRMShell4MaintenanceServiceClient, InstanceContext, int, Task> action)
    {
      MetadataSet metadata = await GetMetadataFromHostAsync(deviceId);

      // create a callback instance and use it to create an InstanceContext instance
      InstanceContext context = new InstanceContext(new RMShell4MaintenanceServiceCallback());

      // Endpoints are imported again on every call, and nothing is cached between calls.
      ServiceEndpointCollection serviceEndpoints = GetEndpointsFromMetadata(metadata);

      // Create a ChannelFactory and a client for the RMShell4MaintenanceServiceClient service.
      DuplexChannelFactory<IRMShell4MaintenanceServiceClient> channelFactory = CreateDuplexChannelFactory<IRMShell4MaintenanceServiceClient>(context, serviceEndpoints, deviceId);

      ICredentialExtractionService credentialExtractionService = IoC.Instance.Get<ICredentialExtractionService>();

      // Credentials are set on the factory before CreateChannel, while they can still be changed.
      channelFactory.Credentials.UserName.UserName = credentialExtractionService.GetUserName(deviceId);
      channelFactory.Credentials.UserName.Password = credentialExtractionService.GetPassword(deviceId);

      // Quota changes are best effort: a binding that is neither a CustomBinding nor a
      // NetTcpBinding makes the cast throw. That exception is logged and ignored, so the channel
      // is still created.
      try
      {
        if (channelFactory.Endpoint.Binding is CustomBinding customBinding)
        {
          var textEncoding = customBinding.Elements.Find<TextMessageEncodingBindingElement>();

          if (textEncoding != null)
          {
            textEncoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
          }
          else
          {
            var mtomEncoding = customBinding.Elements.Find<MtomMessageEncodingBindingElement>();

            if (mtomEncoding != null)
            {
              mtomEncoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            }
            else
            {
              var binaryEncoding = customBinding.Elements.Find<BinaryMessageEncodingBindingElement>();

              if (binaryEncoding != null)
              {
                binaryEncoding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
              }
            }
          }
        }
        else
        {
          ((NetTcpBinding)channelFactory.Endpoint.Binding).ReaderQuotas.MaxStringContentLength = int.MaxValue;
        }
      }
      catch (Exception ex)
      {
        Log.Warn(channelFactory, "Unable to set MaxStringContentLength", ex);
      }

      IRMShell4MaintenanceServiceClient client = channelFactory.CreateChannel();

      // CreateChannel does not open the channel, so this usually logs the Created state; the first
      // call made by the action opens it.
      if (client.State != CommunicationState.Opened)
      {
        Log.Debug(typeof(VisuNetCCClient), $"client not open! It is {client.State}");
      }

      // On success the channel closes before its factory. On failure both are aborted if the
      // channel faulted, closed if it is still usable, and left as they are if it is already
      // closed; then the error is rethrown.
      try
      {
        await action(client, context, deviceId);
        client.Close();
        channelFactory.Close();
      }
      catch (Exception ex)
      {
        Log.Error(channelFactory, "Error during execute a action with the maintenance service.", ex);
        IClientChannel channel = client as IClientChannel;

        if (channel.State == CommunicationState.Faulted)
        {
          channel.Abort();
          channelFactory.Abort();
        }
        else if (channel.State != CommunicationState.Closed)
        {
          channel.Close();
          channelFactory.Close();
        }

        throw;
      }
    }

    /// <summary>
    /// Uploads go over a channel whose binding is cast straight to NetTcpBinding, with no
    /// CustomBinding branch.
    /// </summary>
    public static async Task UsingFileUploadServiceClientAsync(int deviceId, TimeSpan sendTimeout, Func<IRMShell5UploadServiceClient, Task> action)
    {
      MetadataSet metadata = await GetMetadataFromHostAsync(deviceId);
      ServiceEndpointCollection serviceEndpoints = GetEndpointsFromMetadata(metadata);

      ChannelFactory<IRMShell5UploadServiceClient> channelFactory = CreateChannelFactory<IRMShell5UploadServiceClient>(serviceEndpoints, deviceId);
      ((NetTcpBinding)channelFactory.Endpoint.Binding).ReaderQuotas.MaxStringContentLength = int.MaxValue;
      // Ten minutes replaces the five-minute send timeout set when the endpoint was picked, so a
      // single upload call may run that long.
      channelFactory.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(10);

      IRMShell5UploadServiceClient client = channelFactory.CreateChannel();

      // The same close-or-abort pattern as the maintenance helper applies, with the channel
      // handled before its factory.
      try
      {
        await action(client);
        client.Close();
        channelFactory.Close();
      }
      catch (Exception)
      {
        IClientChannel channel = client as IClientChannel;

        if (channel.State == CommunicationState.Faulted)
        {
          channel.Abort();
          channelFactory.Abort();
        }
        else if (channel.State != CommunicationState.Closed)
        {
          channel.Close();
          channelFactory.Close();
        }

        throw;
      }
    }

    /// <summary>
    /// Each factory gets its own CertificateValidationService, so a certificate the user allows at
    /// the prompt stays allowed only for channels from that factory.
    /// </summary>
    static ChannelFactory<T> CreateChannelFactory<T>(ServiceEndpointCollection endpoints, int deviceId)
    {
      ServiceEndpoint endpoint = GetEndpointForServiceInterface(endpoints, typeof(T));

      var channelFactory = new ChannelFactory<T>(endpoint.Binding, endpoint.Address);

      channelFactory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertificateValidationService(deviceId);
      // Custom mode makes WCF hand the server certificate to the validator above instead of
      // running its built-in checks.
      channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;

      return channelFactory;
    }

    /// <summary>
    /// This factory is used for the Shell6 probe only: no device validator is attached and
    /// certificate validation mode is None.
    /// </summary>
    static ChannelFactory<T> CreateInsecureChannelFactory<T>(ServiceEndpointCollection endpoints)
    {
      ServiceEndpoint endpoint = GetEndpointForInsecureServiceInterface(endpoints, typeof(T));
      var channelFactory = new ChannelFactory<T>(endpoint.Binding, endpoint.Address);

      channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;

      return channelFactory;
    }

    /// <summary>
    /// Uses the same certificate setup as CreateChannelFactory, but the factory also carries the
    /// callback InstanceContext that a duplex contract needs.
    /// </summary>
    static DuplexChannelFactory<T> CreateDuplexChannelFactory<T>(InstanceContext context, ServiceEndpointCollection endpoints, int deviceId)
    {
      ServiceEndpoint endpoint = GetEndpointForServiceInterface(endpoints, typeof(T));

      var channelFactory = new DuplexChannelFactory<T>(context, endpoint.Binding, endpoint.Address);

      channelFactory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertificateValidationService(deviceId);
      channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;

      return channelFactory;
    }

    public static Uri GetServiceAddress(string hostname, int port = 8023)
    {
      if (string.IsNullOrEmpty(hostname))
      {
        return null;
      }

      return new Uri($"net.tcp://{hostname}:{port}/VisuNetCC4Service");
    }

    /// <summary>
    /// Reads the host and port from the device row and fetches metadata over an unsecured NetTcp
    /// binding. It uses a 30-second send timeout and a 10,000,000-byte message cap. Every failure,
    /// including a missing device or an empty host, is logged at debug level and returned as null.
    /// </summary>
    static async Task<MetadataSet> GetMetadataFromHostAsync(int deviceId)
    {
      string hostname = string.Empty;

      try
      {
        IDbProvider dbProvider = IoC.Instance.Get<IDbProvider>();

        int port = 0;

        using (Db.Db db = dbProvider.GetDb())
        {
          DeviceModel device = db.Devices.First(x => x.Id == deviceId);

          hostname = device.HostName;
          port = device.Port;
        }

        // The mex segment is appended to the service address; for example, host h and port 8023
        // give an address ending in /VisuNetCC4Service/mex.
        var discoAddress = new EndpointAddress(GetServiceAddress(hostname, port).Append("mex"));

        var mexBinding = new NetTcpBinding(SecurityMode.None)
        {
          MaxReceivedMessageSize = 10000000L,
          SendTimeout = TimeSpan.FromSeconds(30)
        };

        var metadataExchangeClient = new MetadataExchangeClient(mexBinding);

        return await metadataExchangeClient.GetMetadataAsync(discoAddress);
      }
      catch (InvalidOperationException ex) when (ex.InnerException is EndpointNotFoundException)
      {
        // This branch is reached when the metadata client reports an InvalidOperationException
        // that wraps an EndpointNotFoundException.
        Log.Debug(typeof(VisuNetCCClient), "No DNS entry found for: " + hostname);
        return null;
      }
      catch (Exception ex)
      {
        Log.Debug(typeof(VisuNetCCClient), "Exception in GetMetadataFromHostAsync", ex);
        return null;
      }
    }

    /// <summary>
    /// WsdlImporter converts the downloaded WSDL and policy documents into endpoints, each with its
    /// binding, address and contract.
    /// </summary>
    static ServiceEndpointCollection GetEndpointsFromMetadata(MetadataSet metadataSet)
    {
      var wsdlImporter = new WsdlImporter(metadataSet);

      return wsdlImporter.ImportAllEndpoints();
    }

    /// <summary>
    /// Matches on the contract name and namespace derived from the interface's service contract,
    /// and First throws if the host publishes no such contract. The matched endpoint's binding is
    /// then tuned in place.
    /// </summary>
    static ServiceEndpoint GetEndpointForServiceInterface(ServiceEndpointCollection metadataEndpoints, Type interfaceType)
    {
      ContractDescription desc = ContractDescription.GetContract(interfaceType);

      var endpoint = metadataEndpoints.First(ep =>
        ep.Contract.Namespace == desc.Namespace && ep.Contract.Name == desc.Name);

      if (endpoint != null)
      {
        // adjust message sizes and clock skew for the buffered NetTcp transfer mode case
        if (endpoint.Binding is System.ServiceModel.NetTcpBinding && (endpoint.Binding as System.ServiceModel.NetTcpBinding).TransferMode == TransferMode.Buffered)
        {
          (endpoint.Binding as System.ServiceModel.NetTcpBinding).MaxReceivedMessageSize = 10000000;
          (endpoint.Binding as System.ServiceModel.NetTcpBinding).MaxBufferSize = 10000000;
          (endpoint.Binding as System.ServiceModel.NetTcpBinding).ReaderQuotas.MaxArrayLength = 10000000;

          // Wrapping the tuned NetTcpBinding in a CustomBinding exposes its security elements,
          // whose clock skew NetTcpBinding does not expose. The size limits set just above are
          // carried into the copied elements.
          var customBinding = new CustomBinding(endpoint.Binding);
          // Both the symmetric security element and the secure conversation bootstrap element get
          // a 12-day skew, so message timestamps are accepted even when the client and shell
          // clocks differ by up to 12 days.
          var symSecBinding = customBinding.Elements.Find<SymmetricSecurityBindingElement>();

          symSecBinding.LocalClientSettings.MaxClockSkew = TimeSpan.FromDays(12);
          symSecBinding.LocalServiceSettings.MaxClockSkew = TimeSpan.FromDays(12);

          SecurityBindingElement secConvBinding = (symSecBinding.ProtectionTokenParameters as SecureConversationSecurityTokenParameters).BootstrapSecurityBindingElement;

          secConvBinding.LocalClientSettings.MaxClockSkew = TimeSpan.FromDays(12);
          secConvBinding.LocalServiceSettings.MaxClockSkew = TimeSpan.FromDays(12);

          // After this replacement the endpoint holds a CustomBinding, which is why
          // CreateServiceClient and the maintenance helper test for both binding kinds.
          endpoint.Binding = customBinding;
        }

        // These timeouts apply to every matched endpoint, and OpenCloseTimeout is taken as
        // seconds.
        endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(5);
        endpoint.Binding.OpenTimeout = TimeSpan.FromSeconds(VisuNetCCSettingsService.Instance.OpenCloseTimeout);
        endpoint.Binding.CloseTimeout = TimeSpan.FromSeconds(VisuNetCCSettingsService.Instance.OpenCloseTimeout);
      }

      return endpoint;
    }

    /// <summary>
    /// Performs the same contract lookup but leaves the imported binding and its timeouts
    /// unchanged.
    /// </summary>
    static ServiceEndpoint GetEndpointForInsecureServiceInterface(ServiceEndpointCollection metadataEndpoints, Type interfaceType)
    {
      var desc = ContractDescription.GetContract(interfaceType);

      var endpoint = metadataEndpoints.First(ep =>
        ep.Contract.Namespace == desc.Namespace && ep.Contract.Name == desc.Name);

      return endpoint;
    }

    /// <summary>
    /// Returns true when any metadata section's identifier equals the fixed insecure-service
    /// namespace, compared case-insensitively; only such hosts get the authentication probe.
    /// </summary>
    static bool HasShell6InsecureNamespace(MetadataSet metadataSet)
    {
      var result = metadataSet.MetadataSections.Any(x => string.Equals("http://dordevel-quadalio.com/VisuNetCC4/Insecure", x.Identifier, StringComparison.OrdinalIgnoreCase));

      return result;
    }
  }
}
