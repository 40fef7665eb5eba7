namespace VisuNetCC.Resources.RMShell6.Infrastructure {
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Nachschlagen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Enums {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Enums() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell6.Infrastructure.Enums", typeof(Enums).Assembly);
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
        
        public static string OperationalStatus_Dormant {
            get {
                return ResourceManager.GetString("OperationalStatus_Dormant", resourceCulture);
            }
        }
        
        public static string OperationalStatus_Down {
            get {
                return ResourceManager.GetString("OperationalStatus_Down", resourceCulture);
            }
        }
        
        public static string OperationalStatus_LowerLayerDown {
            get {
                return ResourceManager.GetString("OperationalStatus_LowerLayerDown", resourceCulture);
            }
        }
        
        public static string OperationalStatus_NotPresent {
            get {
                return ResourceManager.GetString("OperationalStatus_NotPresent", resourceCulture);
            }
        }
        
        public static string OperationalStatus_Testing {
            get {
                return ResourceManager.GetString("OperationalStatus_Testing", resourceCulture);
            }
        }
        
        public static string OperationalStatus_Unknown {
            get {
                return ResourceManager.GetString("OperationalStatus_Unknown", resourceCulture);
            }
        }
        
        public static string OperationalStatus_Up {
            get {
                return ResourceManager.GetString("OperationalStatus_Up", resourceCulture);
            }
        }
        
        public static string RemoteConnectionStateEnum_Connected {
            get {
                return ResourceManager.GetString("RemoteConnectionStateEnum_Connected", resourceCulture);
            }
        }
        
        public static string RemoteConnectionStateEnum_Connecting {
            get {
                return ResourceManager.GetString("RemoteConnectionStateEnum_Connecting", resourceCulture);
            }
        }
        
        public static string RemoteConnectionStateEnum_ConnectionFailed {
            get {
                return ResourceManager.GetString("RemoteConnectionStateEnum_ConnectionFailed", resourceCulture);
            }
        }
        
        public static string RemoteConnectionStateEnum_Disconnected {
            get {
                return ResourceManager.GetString("RemoteConnectionStateEnum_Disconnected", resourceCulture);
            }
        }
        
        public static string RemoteConnectionStateEnum_Idle {
            get {
                return ResourceManager.GetString("RemoteConnectionStateEnum_Idle", resourceCulture);
            }
        }
        
        public static string RemoteConnectionStateEnum_ServerNotReachable {
            get {
                return ResourceManager.GetString("RemoteConnectionStateEnum_ServerNotReachable", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_ContinuePending {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_ContinuePending", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_Paused {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_Paused", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_PausePending {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_PausePending", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_Running {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_Running", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_StartPending {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_StartPending", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_Stopped {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_Stopped", resourceCulture);
            }
        }
        
        public static string ServiceControllerStatus_StopPending {
            get {
                return ResourceManager.GetString("ServiceControllerStatus_StopPending", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Auto {
            get {
                return ResourceManager.GetString("StartupStateEnum_Auto", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Boot {
            get {
                return ResourceManager.GetString("StartupStateEnum_Boot", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Disabled {
            get {
                return ResourceManager.GetString("StartupStateEnum_Disabled", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Error {
            get {
                return ResourceManager.GetString("StartupStateEnum_Error", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Manual {
            get {
                return ResourceManager.GetString("StartupStateEnum_Manual", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Refused {
            get {
                return ResourceManager.GetString("StartupStateEnum_Refused", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_System {
            get {
                return ResourceManager.GetString("StartupStateEnum_System", resourceCulture);
            }
        }
        
        public static string StartupStateEnum_Unknown {
            get {
                return ResourceManager.GetString("StartupStateEnum_Unknown", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Friday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Friday", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Monday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Monday", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Saturday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Saturday", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Sunday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Sunday", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Thursday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Thursday", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Tuesday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Tuesday", resourceCulture);
            }
        }
        
        public static string WeekDaysEnum_Wednesday {
            get {
                return ResourceManager.GetString("WeekDaysEnum_Wednesday", resourceCulture);
            }
        }
        
        public static string WriteFilterStatusEnum_Disabled {
            get {
                return ResourceManager.GetString("WriteFilterStatusEnum_Disabled", resourceCulture);
            }
        }
        
        public static string WriteFilterStatusEnum_Enabled {
            get {
                return ResourceManager.GetString("WriteFilterStatusEnum_Enabled", resourceCulture);
            }
        }
        
        public static string WriteFilterStatusEnum_Unknown {
            get {
                return ResourceManager.GetString("WriteFilterStatusEnum_Unknown", resourceCulture);
            }
        }
    }
}
