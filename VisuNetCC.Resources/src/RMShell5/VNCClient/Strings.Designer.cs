namespace VisuNetCC.Resources.RMShell5.VNCClient {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell5.VNCClient.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Fallsuchvorgänge für Ressourcen unter Verwendung dieser stark typisierten Ressourcenklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

		public static string CloneDisplayConnection_ErrorCertificateChainError
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorCertificateChainError", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorCertificateNameMismatch
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorCertificateNameMismatch", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorCertificateNotAvailable
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorCertificateNotAvailable", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorCertificateUseDefault
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorCertificateUseDefault", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorCouldNotStop
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorCouldNotStop", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorListenerNotConnected
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorListenerNotConnected", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorNone
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorNone", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorSocketNotAvailable
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorSocketNotAvailable", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_ErrorStart
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_ErrorStart", resourceCulture);
			}
		}

		public static string CloneDisplayConnection_NavigationName
		{
			get
			{
				return ResourceManager.GetString("CloneDisplayConnection_NavigationName", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_Advanced
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_Advanced", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_AutoReconnect
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_AutoReconnect", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_Connection
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_Connection", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_ConnectionBarPinned
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_ConnectionBarPinned", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_CursorMode
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_CursorMode", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_CursorTrackingMode
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_CursorTrackingMode", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_DisplayConnectionBar
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_DisplayConnectionBar", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_Header
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_Header", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_HintAutoReconnect
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_HintAutoReconnect", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_MainSettings
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_MainSettings", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_ScreenStretching
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_ScreenStretching", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_SecureTunnelCertificateAllowDefault
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_SecureTunnelCertificateAllowDefault", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_SecureTunnelCertificateIgnoreChainError
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_SecureTunnelCertificateIgnoreChainError", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_SecureTunnelCertificateIgnoreNameMismatch
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_SecureTunnelCertificateIgnoreNameMismatch", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_SecureTunnelEnable
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_SecureTunnelEnable", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_SecureTunnelPort
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_SecureTunnelPort", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_SecureTunnelSettings
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_SecureTunnelSettings", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_Subtitle
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_Subtitle", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_UseCompatabilityMode
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_UseCompatabilityMode", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_UseDefaultPassword
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_UseDefaultPassword", resourceCulture);
			}
		}

		public static string CloneDisplaySettingsView_ViewOnly
		{
			get
			{
				return ResourceManager.GetString("CloneDisplaySettingsView_ViewOnly", resourceCulture);
			}
		}

		public static string DictionaryName
		{
			get
			{
				return ResourceManager.GetString("DictionaryName", resourceCulture);
			}
		}

		public static string NoEmptyConnectionNameAllowed
		{
			get
			{
				return ResourceManager.GetString("NoEmptyConnectionNameAllowed", resourceCulture);
			}
		}

		public static string VNC_NavigationName
		{
			get
			{
				return ResourceManager.GetString("VNC_NavigationName", resourceCulture);
			}
		}

		public static string VncClient_AuthenticationFailed
		{
			get
			{
				return ResourceManager.GetString("VncClient_AuthenticationFailed", resourceCulture);
			}
		}

		public static string VncClient_ConnectingFormatString
		{
			get
			{
				return ResourceManager.GetString("VncClient_ConnectingFormatString", resourceCulture);
			}
		}

		public static string VncClient_Disconnected
		{
			get
			{
				return ResourceManager.GetString("VncClient_Disconnected", resourceCulture);
			}
		}

		public static string VncClient_DisconnectedFormatString
		{
			get
			{
				return ResourceManager.GetString("VncClient_DisconnectedFormatString", resourceCulture);
			}
		}

		public static string VncClient_ErrorConnecting
		{
			get
			{
				return ResourceManager.GetString("VncClient_ErrorConnecting", resourceCulture);
			}
		}

		public static string VncClient_ErrorStarting
		{
			get
			{
				return ResourceManager.GetString("VncClient_ErrorStarting", resourceCulture);
			}
		}

		public static string VncClientConnectionBase_NoMsDomainSet
		{
			get
			{
				return ResourceManager.GetString("VncClientConnectionBase_NoMsDomainSet", resourceCulture);
			}
		}

		public static string VncClientConnectionBase_NoMsPasswordSet
		{
			get
			{
				return ResourceManager.GetString("VncClientConnectionBase_NoMsPasswordSet", resourceCulture);
			}
		}

		public static string VncClientConnectionBase_NoMsUserSet
		{
			get
			{
				return ResourceManager.GetString("VncClientConnectionBase_NoMsUserSet", resourceCulture);
			}
		}

		public static string VncClientConnectionBase_NoPasswordSet
		{
			get
			{
				return ResourceManager.GetString("VncClientConnectionBase_NoPasswordSet", resourceCulture);
			}
		}

		public static string VncClientConnectionBase_NoRemoteServerSet
		{
			get
			{
				return ResourceManager.GetString("VncClientConnectionBase_NoRemoteServerSet", resourceCulture);
			}
		}

		public static string VncClientConnectionBase_ServerNotReachableFormatString
		{
			get
			{
				return ResourceManager.GetString("VncClientConnectionBase_ServerNotReachableFormatString", resourceCulture);
			}
		}

		public static string VNCConnectionBar_ConnectionInfo
		{
			get
			{
				return ResourceManager.GetString("VNCConnectionBar_ConnectionInfo", resourceCulture);
			}
		}

		public static string VNCConnectionBar_CtrlAltDel
		{
			get
			{
				return ResourceManager.GetString("VNCConnectionBar_CtrlAltDel", resourceCulture);
			}
		}

		public static string VncSettingsView_AutoReconnectEnabled
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_AutoReconnectEnabled", resourceCulture);
			}
		}

		public static string VncSettingsView_CaptureAltAndWinKey
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_CaptureAltAndWinKey", resourceCulture);
			}
		}

		public static string VncSettingsView_ColorDepth
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ColorDepth", resourceCulture);
			}
		}

		public static string VncSettingsView_ConnectionBarPinned
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ConnectionBarPinned", resourceCulture);
			}
		}

		public static string VncSettingsView_CursorMode
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_CursorMode", resourceCulture);
			}
		}

		public static string VncSettingsView_CursorTrackingMode
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_CursorTrackingMode", resourceCulture);
			}
		}

		public static string VncSettingsView_DisableClipboard
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_DisableClipboard", resourceCulture);
			}
		}

		public static string VncSettingsView_DisplayConnectionBar
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_DisplayConnectionBar", resourceCulture);
			}
		}

		public static string VncSettingsView_DisplaySettings
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_DisplaySettings", resourceCulture);
			}
		}

		public static string VncSettingsView_Domain
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_Domain", resourceCulture);
			}
		}

		public static string VncSettingsView_DSMEncryption
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_DSMEncryption", resourceCulture);
			}
		}

		public static string VncSettingsView_EnableCtrlAltDelHotkey
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_EnableCtrlAltDelHotkey", resourceCulture);
			}
		}

		public static string VncSettingsView_Encoding
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_Encoding", resourceCulture);
			}
		}

		public static string VncSettingsView_EncryptionSettings
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_EncryptionSettings", resourceCulture);
			}
		}

		public static string VncSettingsView_FastDisconnect
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_FastDisconnect", resourceCulture);
			}
		}

		public static string VncSettingsView_Header
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_Header", resourceCulture);
			}
		}

		public static string VncSettingsView_HostComputerPort
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_HostComputerPort", resourceCulture);
			}
		}

		public static string VncSettingsView_MainSettings
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_MainSettings", resourceCulture);
			}
		}

		public static string VncSettingsView_PasswordRequired
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_PasswordRequired", resourceCulture);
			}
		}

		public static string VncSettingsView_PasswordType
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_PasswordType", resourceCulture);
			}
		}

		public static string VncSettingsView_ProfileName
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProfileName", resourceCulture);
			}
		}

		public static string VncSettingsView_ProxyIP
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProxyIP", resourceCulture);
			}
		}

		public static string VncSettingsView_ProxyPassword
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProxyPassword", resourceCulture);
			}
		}

		public static string VncSettingsView_ProxyPort
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProxyPort", resourceCulture);
			}
		}

		public static string VncSettingsView_ProxySettings
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProxySettings", resourceCulture);
			}
		}

		public static string VncSettingsView_ProxyType
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProxyType", resourceCulture);
			}
		}

		public static string VncSettingsView_ProxyUserName
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ProxyUserName", resourceCulture);
			}
		}

		public static string VncSettingsView_RemoteInputEnabled
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_RemoteInputEnabled", resourceCulture);
			}
		}

		public static string VncSettingsView_RequestShared
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_RequestShared", resourceCulture);
			}
		}

		public static string VncSettingsView_ScalingEngine
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ScalingEngine", resourceCulture);
			}
		}

		public static string VncSettingsView_ScreenStretching
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ScreenStretching", resourceCulture);
			}
		}

		public static string VncSettingsView_ShowVNCErrors
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ShowVNCErrors", resourceCulture);
			}
		}

		public static string VncSettingsView_Subtitle
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_Subtitle", resourceCulture);
			}
		}

		public static string VncSettingsView_UseCache
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_UseCache", resourceCulture);
			}
		}

		public static string VncSettingsView_UseCopyRect
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_UseCopyRect", resourceCulture);
			}
		}

		public static string VncSettingsView_UseCustomCompression
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_UseCustomCompression", resourceCulture);
			}
		}

		public static string VncSettingsView_UseJPEGCompression
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_UseJPEGCompression", resourceCulture);
			}
		}

		public static string VncSettingsView_UserName
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_UserName", resourceCulture);
			}
		}

		public static string VncSettingsView_ViewOnly
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_ViewOnly", resourceCulture);
			}
		}

		public static string VncSettingsView_VNCPassword
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_VNCPassword", resourceCulture);
			}
		}

		public static string VncSettingsView_WindowsNTLM
		{
			get
			{
				return ResourceManager.GetString("VncSettingsView_WindowsNTLM", resourceCulture);
			}
		}
	}
}
