namespace VisuNetCC.Resources.RMShell6.Raritan {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Nachschlagen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell6.Raritan.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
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
        
        public static string DictionaryName {
            get {
                return ResourceManager.GetString("DictionaryName", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_ConnectingFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmClient_ConnectingFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_Disconnected {
            get {
                return ResourceManager.GetString("RaritanKvmClient_Disconnected", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_DisconnectedFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmClient_DisconnectedFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_ErrorStarting {
            get {
                return ResourceManager.GetString("RaritanKvmClient_ErrorStarting", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_NoResponse {
            get {
                return ResourceManager.GetString("RaritanKvmClient_NoResponse", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_PreparingConnectionFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmClient_PreparingConnectionFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_SSLNameMismatch {
            get {
                return ResourceManager.GetString("RaritanKvmClient_SSLNameMismatch", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_SSLTLSError {
            get {
                return ResourceManager.GetString("RaritanKvmClient_SSLTLSError", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_UnknownError {
            get {
                return ResourceManager.GetString("RaritanKvmClient_UnknownError", resourceCulture);
            }
        }
        
        public static string RaritanKvmClient_WrongResponse {
            get {
                return ResourceManager.GetString("RaritanKvmClient_WrongResponse", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_ConnectExceptionFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_ConnectExceptionFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_InvalidPortNumberError {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_InvalidPortNumberError", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_NavigationName {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_NavigationName", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_NoPasswordSetError {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_NoPasswordSetError", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_NoPortNameSetError {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_NoPortNameSetError", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_NoRemoteServerAddressSetError {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_NoRemoteServerAddressSetError", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_NoUserNameSetError {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_NoUserNameSetError", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_PrecheckFailedFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_PrecheckFailedFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnection_ServerNotReachableErrorFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_ServerNotReachableErrorFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnectionBar_SendCtrlAltDel {
            get {
                return ResourceManager.GetString("RaritanKvmConnectionBar_SendCtrlAltDel", resourceCulture);
            }
        }
        
        public static string RaritanKvmConnectionBar_SyncMouse {
            get {
                return ResourceManager.GetString("RaritanKvmConnectionBar_SyncMouse", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_AdvancedTabHeader {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_AdvancedTabHeader", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_Audio {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_Audio", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_Audio_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_Audio_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_CaptureWithoutFocus {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_CaptureWithoutFocus", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_CaptureWithoutFocus_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_CaptureWithoutFocus_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_CheckSslCertificate {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_CheckSslCertificate", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_CheckSslCertificate_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_CheckSslCertificate_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_ConnectionBarPinned {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_ConnectionBarPinned", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_ConnectionTabHeader {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_ConnectionTabHeader", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_DisableHardwareAcceleration {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_DisableHardwareAcceleration", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_DisableHardwareAcceleration_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_DisableHardwareAcceleration_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_DisplayConnectionBar {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_DisplayConnectionBar", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_DisplaySettingsHeader {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_DisplaySettingsHeader", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_Fullscreen {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_Fullscreen", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_Fullscreen_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_Fullscreen_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_HostNameIP {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_HostNameIP", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_KeepRatio {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_KeepRatio", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_KeepRatio_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_KeepRatio_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_MainHeader {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_MainHeader", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_OpenRemoteConsole {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_OpenRemoteConsole", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_OpenRemoteConsole_Button {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_OpenRemoteConsole_Button", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_PingBefore {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_PingBefore", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_PingBefore_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_PingBefore_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_PortName {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_PortName", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_PortNumber {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_PortNumber", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_RaritanKvmSettingsHeader {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_RaritanKvmSettingsHeader", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_RaritanKvmSettingsSubtitle {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_RaritanKvmSettingsSubtitle", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_ReadOnly {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_ReadOnly", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_ReadOnly_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_ReadOnly_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_SingleMouseMode {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_SingleMouseMode", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_SingleMouseMode_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_SingleMouseMode_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_UsedPort {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_UsedPort", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_UsePortNumber {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_UsePortNumber", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_UserName {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_UserName", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_UseSsl {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_UseSsl", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_UseSsl_Description {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_UseSsl_Description", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_ErrorProfileNameMaxChar {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_ErrorProfileNameMaxChar", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_ImportCertificate {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_ImportCertificate", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_ImportCertificate_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_ImportCertificate_Title", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_NoEmptyNameAllowed {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_NoEmptyNameAllowed", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_OpenRemoteConsole_UnknownError {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_OpenRemoteConsole_UnknownError", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_OpenRemoteConsole_UnknownError_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_OpenRemoteConsole_UnknownError_Title", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_RemoteServerNotReachable {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_RemoteServerNotReachable", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_RemoteServerNotReachable_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_RemoteServerNotReachable_Title", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLError {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLError", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLError_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLError_Title", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLImportError {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLImportError", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLImportSuccess {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLImportSuccess", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLNameMismatch {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLNameMismatch", resourceCulture);
            }
        }

        public static string RaritanKvmSettingsViewModel_SSLNameMismatch_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLNameMismatch_Title", resourceCulture);
            }
        }
    }
}
