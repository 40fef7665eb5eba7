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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell6.Infrastructure.Strings", typeof(Strings).Assembly);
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
        
        public static string Administrator {
            get {
                return ResourceManager.GetString("Administrator", resourceCulture);
            }
        }
        
        public static string Advanced {
            get {
                return ResourceManager.GetString("Advanced", resourceCulture);
            }
        }
        
        public static string AdvancedSettingsHeader {
            get {
                return ResourceManager.GetString("AdvancedSettingsHeader", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string ApplyChanges {
            get {
                return ResourceManager.GetString("ApplyChanges", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string BlockClose {
            get {
                return ResourceManager.GetString("BlockClose", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string Connection {
            get {
                return ResourceManager.GetString("Connection", resourceCulture);
            }
        }
        
        public static string ConnectionName {
            get {
                return ResourceManager.GetString("ConnectionName", resourceCulture);
            }
        }
        
        public static string DictionaryName {
            get {
                return ResourceManager.GetString("DictionaryName", resourceCulture);
            }
        }
        
        public static string Engineer {
            get {
                return ResourceManager.GetString("Engineer", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string FactoryResetPassword {
            get {
                return ResourceManager.GetString("FactoryResetPassword", resourceCulture);
            }
        }
        
        public static string ForceClose {
            get {
                return ResourceManager.GetString("ForceClose", resourceCulture);
            }
        }
        
        public static string HertzFormatString {
            get {
                return ResourceManager.GetString("HertzFormatString", resourceCulture);
            }
        }
        
        public static string HostComputerNameIP {
            get {
                return ResourceManager.GetString("HostComputerNameIP", resourceCulture);
            }
        }
        
        public static string Identify {
            get {
                return ResourceManager.GetString("Identify", resourceCulture);
            }
        }
        
        public static string IdentifyDisplay {
            get {
                return ResourceManager.GetString("IdentifyDisplay", resourceCulture);
            }
        }
        
        public static string LoadingData {
            get {
                return ResourceManager.GetString("LoadingData", resourceCulture);
            }
        }
        
        public static string LogoDefaultName {
            get {
                return ResourceManager.GetString("LogoDefaultName", resourceCulture);
            }
        }
        
        public static string Long {
            get {
                return ResourceManager.GetString("Long", resourceCulture);
            }
        }
        
        public static string MessageBox_SaveModifiedData_Text {
            get {
                return ResourceManager.GetString("MessageBox_SaveModifiedData_Text", resourceCulture);
            }
        }
        
        public static string MessageBox_SaveModifiedData_Title {
            get {
                return ResourceManager.GetString("MessageBox_SaveModifiedData_Title", resourceCulture);
            }
        }
        
        public static string MillisecondFormatString {
            get {
                return ResourceManager.GetString("MillisecondFormatString", resourceCulture);
            }
        }
        
        public static string MillisecondsFormatString {
            get {
                return ResourceManager.GetString("MillisecondsFormatString", resourceCulture);
            }
        }
        
        public static string MillisecondsWithOneDecimalFormatString {
            get {
                return ResourceManager.GetString("MillisecondsWithOneDecimalFormatString", resourceCulture);
            }
        }
        
        public static string Minimize {
            get {
                return ResourceManager.GetString("Minimize", resourceCulture);
            }
        }
        
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        public static string Observer {
            get {
                return ResourceManager.GetString("Observer", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OpenWindowsControlPanelLabel {
            get {
                return ResourceManager.GetString("OpenWindowsControlPanelLabel", resourceCulture);
            }
        }
        
        public static string OpenWindowsControlPanelLegacyLabel {
            get {
                return ResourceManager.GetString("OpenWindowsControlPanelLegacyLabel", resourceCulture);
            }
        }
        
        public static string Operator {
            get {
                return ResourceManager.GetString("Operator", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PercentageWithOneDecimalFormatString {
            get {
                return ResourceManager.GetString("PercentageWithOneDecimalFormatString", resourceCulture);
            }
        }
        
        public static string Pin {
            get {
                return ResourceManager.GetString("Pin", resourceCulture);
            }
        }
        
        public static string PinConnectionBar {
            get {
                return ResourceManager.GetString("PinConnectionBar", resourceCulture);
            }
        }
        
        public static string ProfileName {
            get {
                return ResourceManager.GetString("ProfileName", resourceCulture);
            }
        }
        
        public static string Reload {
            get {
                return ResourceManager.GetString("Reload", resourceCulture);
            }
        }
        
        public static string Revert {
            get {
                return ResourceManager.GetString("Revert", resourceCulture);
            }
        }
        
        public static string SecondsFormatString {
            get {
                return ResourceManager.GetString("SecondsFormatString", resourceCulture);
            }
        }
        
        public static string SessionModelViewModel_InvalidDataMessageBoxCaption {
            get {
                return ResourceManager.GetString("SessionModelViewModel_InvalidDataMessageBoxCaption", resourceCulture);
            }
        }
        
        public static string SessionModelViewModel_InvalidDataMessageBoxText {
            get {
                return ResourceManager.GetString("SessionModelViewModel_InvalidDataMessageBoxText", resourceCulture);
            }
        }
        
        public static string SettingsChangesNotPermittedWhileConnected {
            get {
                return ResourceManager.GetString("SettingsChangesNotPermittedWhileConnected", resourceCulture);
            }
        }
        
        public static string Short {
            get {
                return ResourceManager.GetString("Short", resourceCulture);
            }
        }
        
        public static string ShowConnectionBar {
            get {
                return ResourceManager.GetString("ShowConnectionBar", resourceCulture);
            }
        }
        
        public static string ShowConnectionOnFollowingDisplay {
            get {
                return ResourceManager.GetString("ShowConnectionOnFollowingDisplay", resourceCulture);
            }
        }
        
        public static string ShowOnFollowingDisplay {
            get {
                return ResourceManager.GetString("ShowOnFollowingDisplay", resourceCulture);
            }
        }
        
        public static string WallpaperDefaultName {
            get {
                return ResourceManager.GetString("WallpaperDefaultName", resourceCulture);
            }
        }
        
        public static string WindowsLocalUser {
            get {
                return ResourceManager.GetString("WindowsLocalUser", resourceCulture);
            }
        }
    }
}
