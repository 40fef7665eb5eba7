namespace VisuNetCC.Resources.RMShell5.RDPClient {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell5.RDPClient.Strings", typeof(Strings).Assembly);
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
        
        public static string ErrorLogonFormatString {
            get {
                return ResourceManager.GetString("ErrorLogonFormatString", resourceCulture);
            }
        }
        
        public static string RdpClient_PreparingConnectionFormatString {
            get {
                return ResourceManager.GetString("RdpClient_PreparingConnectionFormatString", resourceCulture);
            }
        }
       
        public static string RdpClientConnection_NavigationName {
            get {
                return ResourceManager.GetString("RdpClientConnection_NavigationName", resourceCulture);
            }
        }
        
        public static string RdpClientConnection_NoRemoteServerAddressSet {
            get {
                return ResourceManager.GetString("RdpClientConnection_NoRemoteServerAddressSet", resourceCulture);
            }
        }
        
        public static string RdpClientConnection_ServerNotReachableErrorFormatString {
            get {
                return ResourceManager.GetString("RdpClientConnection_ServerNotReachableErrorFormatString", resourceCulture);
            }
        }
        
        public static string RdpClientParent_ExceptionStartingRdpForm {
            get {
                return ResourceManager.GetString("RdpClientParent_ExceptionStartingRdpForm", resourceCulture);
            }
        }
        
        public static string RdpClientParent_ExceptionStartingRdpServiceHost {
            get {
                return ResourceManager.GetString("RdpClientParent_ExceptionStartingRdpServiceHost", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_AdvancedHeader {
            get {
                return ResourceManager.GetString("RdpSettingsView_AdvancedHeader", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_AllowTheFollowing {
            get {
                return ResourceManager.GetString("RdpSettingsView_AllowTheFollowing", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_Animation {
            get {
                return ResourceManager.GetString("RdpSettingsView_Animation", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ApplyWindowsKeyCombinations {
            get {
                return ResourceManager.GetString("RdpSettingsView_ApplyWindowsKeyCombinations", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_AudioCaptureRedirection {
            get {
                return ResourceManager.GetString("RdpSettingsView_AudioCaptureRedirection", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_AudioMemoryLeak {
            get {
                return ResourceManager.GetString("RdpSettingsView_AudioMemoryLeak", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_AudioRedirection {
            get {
                return ResourceManager.GetString("RdpSettingsView_AudioRedirection", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_AudioRedirectionHeader {
            get {
                return ResourceManager.GetString("RdpSettingsView_AudioRedirectionHeader", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_Authentication {
            get {
                return ResourceManager.GetString("RdpSettingsView_Authentication", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ChooseSpeed {
            get {
                return ResourceManager.GetString("RdpSettingsView_ChooseSpeed", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ConnectionBarPinned {
            get {
                return ResourceManager.GetString("RdpSettingsView_ConnectionBarPinned", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ConnectionHeader {
            get {
                return ResourceManager.GetString("RdpSettingsView_ConnectionHeader", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_DesktopBackground {
            get {
                return ResourceManager.GetString("RdpSettingsView_DesktopBackground", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_DesktopComposition {
            get {
                return ResourceManager.GetString("RdpSettingsView_DesktopComposition", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_DisplayConnectionBar {
            get {
                return ResourceManager.GetString("RdpSettingsView_DisplayConnectionBar", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_DisplaySettingsHeader {
            get {
                return ResourceManager.GetString("RdpSettingsView_DisplaySettingsHeader", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_DoubleClickDetect {
            get {
                return ResourceManager.GetString("RdpSettingsView_DoubleClickDetect", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_EnableConnectAdminConsole {
            get {
                return ResourceManager.GetString("RdpSettingsView_EnableConnectAdminConsole", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_EnableCredSspSupport {
            get {
                return ResourceManager.GetString("RdpSettingsView_EnableCredSspSupport", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_EnableIdleTimeout {
            get {
                return ResourceManager.GetString("RdpSettingsView_EnableIdleTimeout", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_EnablePluginSupport {
            get {
                return ResourceManager.GetString("RdpSettingsView_EnablePluginSupport", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_EnableRDPInternalAutoReconnect {
            get {
                return ResourceManager.GetString("RdpSettingsView_EnableRDPInternalAutoReconnect", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_EnableScaleDown {
            get {
                return ResourceManager.GetString("RdpSettingsView_EnableScaleDown", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_FastDisconnectDetection {
            get {
                return ResourceManager.GetString("RdpSettingsView_FastDisconnectDetection", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_FontSmoothing {
            get {
                return ResourceManager.GetString("RdpSettingsView_FontSmoothing", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_FullscreenMode {
            get {
                return ResourceManager.GetString("RdpSettingsView_FullscreenMode", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_Header {
            get {
                return ResourceManager.GetString("RdpSettingsView_Header", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_HostComputerNameIP {
            get {
                return ResourceManager.GetString("RdpSettingsView_HostComputerNameIP", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_HostComputerPort {
            get {
                return ResourceManager.GetString("RdpSettingsView_HostComputerPort", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_IdleTimeoutMin {
            get {
                return ResourceManager.GetString("RdpSettingsView_IdleTimeoutMin", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_KeepAliveInterval {
            get {
                return ResourceManager.GetString("RdpSettingsView_KeepAliveInterval", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_LocalResourcesSettingsHeader {
            get {
                return ResourceManager.GetString("RdpSettingsView_LocalResourcesSettingsHeader", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_MainSettings {
            get {
                return ResourceManager.GetString("RdpSettingsView_MainSettings", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_MaximumAutoReconnect {
            get {
                return ResourceManager.GetString("RdpSettingsView_MaximumAutoReconnect", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ProfileName {
            get {
                return ResourceManager.GetString("RdpSettingsView_ProfileName", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ProgramsHeader {
            get {
                return ResourceManager.GetString("RdpSettingsView_ProgramsHeader", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ProgramsHeader_Description {
            get {
                return ResourceManager.GetString("RdpSettingsView_ProgramsHeader_Description", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_RemoteColorDepth {
            get {
                return ResourceManager.GetString("RdpSettingsView_RemoteColorDepth", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_RemoteDesktopHeight {
            get {
                return ResourceManager.GetString("RdpSettingsView_RemoteDesktopHeight", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_RemoteDesktopWidth {
            get {
                return ResourceManager.GetString("RdpSettingsView_RemoteDesktopWidth", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_SelectLocalResources {
            get {
                return ResourceManager.GetString("RdpSettingsView_SelectLocalResources", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_SendKeepAlive {
            get {
                return ResourceManager.GetString("RdpSettingsView_SendKeepAlive", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_ShowWindowContentWhileDragging {
            get {
                return ResourceManager.GetString("RdpSettingsView_ShowWindowContentWhileDragging", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_StartAppRemoteComputer {
            get {
                return ResourceManager.GetString("RdpSettingsView_StartAppRemoteComputer", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_StartAppRemoteComputer_InformationText {
            get {
                return ResourceManager.GetString("RdpSettingsView_StartAppRemoteComputer_InformationText", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_Subtitle {
            get {
                return ResourceManager.GetString("RdpSettingsView_Subtitle", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UseClipboard {
            get {
                return ResourceManager.GetString("RdpSettingsView_UseClipboard", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UseLocalDrives {
            get {
                return ResourceManager.GetString("RdpSettingsView_UseLocalDrives", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UseLocalDynamicDrives {
            get {
                return ResourceManager.GetString("RdpSettingsView_UseLocalDynamicDrives", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UseLocalPnP {
            get {
                return ResourceManager.GetString("RdpSettingsView_UseLocalPnP", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UseLocalSerial {
            get {
                return ResourceManager.GetString("RdpSettingsView_UseLocalSerial", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UsePrinters {
            get {
                return ResourceManager.GetString("RdpSettingsView_UsePrinters", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UserName {
            get {
                return ResourceManager.GetString("RdpSettingsView_UserName", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_UseSmartCard {
            get {
                return ResourceManager.GetString("RdpSettingsView_UseSmartCard", resourceCulture);
            }
        }
        
        public static string RdpSettingsView_VisualStyles {
            get {
                return ResourceManager.GetString("RdpSettingsView_VisualStyles", resourceCulture);
            }
        }
        
        public static string RdpSettingsViewModel_NoEmptyConnectionNameError {
            get {
                return ResourceManager.GetString("RdpSettingsViewModel_NoEmptyConnectionNameError", resourceCulture);
            }
        }
        
        public static string RdpSettingsViewModel_PathLengthTooLongError {
            get {
                return ResourceManager.GetString("RdpSettingsViewModel_PathLengthTooLongError", resourceCulture);
            }
        }
    }
}
