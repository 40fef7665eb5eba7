namespace VisuNetCC.Resources.RMShell5.InternetExplorer {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell5.InternetExplorer.Strings", typeof(Strings).Assembly);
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
        
        public static string IEClient_FormName {
            get {
                return ResourceManager.GetString("IEClient_FormName", resourceCulture);
            }
        }
        
        public static string IEClientConnection_ClosedBrowser {
            get {
                return ResourceManager.GetString("IEClientConnection_ClosedBrowser", resourceCulture);
            }
        }
        
        public static string IEClientConnection_NavigationName {
            get {
                return ResourceManager.GetString("IEClientConnection_NavigationName", resourceCulture);
            }
        }
        
        public static string IEClientConnection_UrlEmpty {
            get {
                return ResourceManager.GetString("IEClientConnection_UrlEmpty", resourceCulture);
            }
        }
        
        public static string IEClientSettings_AllowContextMenu {
            get {
                return ResourceManager.GetString("IEClientSettings_AllowContextMenu", resourceCulture);
            }
        }
        
        public static string IEClientSettings_DisplaySettings {
            get {
                return ResourceManager.GetString("IEClientSettings_DisplaySettings", resourceCulture);
            }
        }
        
        public static string IEClientSettings_GeneralSettings {
            get {
                return ResourceManager.GetString("IEClientSettings_GeneralSettings", resourceCulture);
            }
        }
        
        public static string IEClientSettings_Header {
            get {
                return ResourceManager.GetString("IEClientSettings_Header", resourceCulture);
            }
        }
        
        public static string IEClientSettings_ShowScriptErrors {
            get {
                return ResourceManager.GetString("IEClientSettings_ShowScriptErrors", resourceCulture);
            }
        }
        
        public static string IEClientSettings_ShowUrl {
            get {
                return ResourceManager.GetString("IEClientSettings_ShowUrl", resourceCulture);
            }
        }
        
        public static string IEClientSettings_Subtitle {
            get {
                return ResourceManager.GetString("IEClientSettings_Subtitle", resourceCulture);
            }
        }
        
        public static string IEClientSettings_UrlNavigatedTo {
            get {
                return ResourceManager.GetString("IEClientSettings_UrlNavigatedTo", resourceCulture);
            }
        }
    }
}
