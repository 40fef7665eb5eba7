namespace VisuNetCC.Resources.RMShell5.Raritan {
    /// <summary>
    ///   Строго типизована класа ресурса за проналажење локализованих низова итд.
    /// </summary>
    // Ову класу је аутоматски генерисала класа StronglyTypedResourceBuilder
    // помоћу алатке као што је ResGen или Visual Studio.
    // Да бисте додали или уклонили члан, уредите .ResX фајл, а затим поново покрените ResGen
    // са опцијом /str или поново изградите свој VS пројекат.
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
        ///   Враћа кеширану ResourceManager инстанцу коју користи ова класа.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell5.Raritan.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Замењује својство CurrentUICulture тренутне нити за сва
        ///   проналажења ресурса помоћу ове строго типизоване класе ресурса.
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
        
        public static string RaritanKvmConnection_IExplorerNotInDialogFilter {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_IExplorerNotInDialogFilter", resourceCulture);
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
        
        public static string RaritanKvmConnection_ServerNotReachableErrorFormatString {
            get {
                return ResourceManager.GetString("RaritanKvmConnection_ServerNotReachableErrorFormatString", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_AddAkc {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_AddAkc", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_AddIExplorerToDialogFilter {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_AddIExplorerToDialogFilter", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsView_ConnectionBarPinned {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_ConnectionBarPinned", resourceCulture);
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
        
        public static string RaritanKvmSettingsView_HostNameIP {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_HostNameIP", resourceCulture);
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
        
        public static string RaritanKvmSettingsView_PingBefore {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsView_PingBefore", resourceCulture);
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
        
        public static string RaritanKvmSettingsViewModel_SSLImportError_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLImportError_Title", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLImportSuccess {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLImportSuccess", resourceCulture);
            }
        }
        
        public static string RaritanKvmSettingsViewModel_SSLImportSuccess_Title {
            get {
                return ResourceManager.GetString("RaritanKvmSettingsViewModel_SSLImportSuccess_Title", resourceCulture);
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
