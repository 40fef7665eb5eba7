namespace VisuNetCC.Resources.RMShell5.S2KWedge {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VisuNetCC.Resources.RMShell5.S2KWedge.Enums", typeof(Enums).Assembly);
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
        
        public static string RemoteTextInputModeEnum_AutoIt {
            get {
                return ResourceManager.GetString("RemoteTextInputModeEnum_AutoIt", resourceCulture);
            }
        }
        
        public static string RemoteTextInputModeEnum_InputSimulator {
            get {
                return ResourceManager.GetString("RemoteTextInputModeEnum_InputSimulator", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_CarriageReturn {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_CarriageReturn", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_CarriageReturnLineFeed {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_CarriageReturnLineFeed", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_CursorDown {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_CursorDown", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_CursorLeft {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_CursorLeft", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_CursorRight {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_CursorRight", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_CursorUp {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_CursorUp", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_Del {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_Del", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_End {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_End", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_EndOfMedium {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_EndOfMedium", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_Enter {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_Enter", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F1 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F1", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F10 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F10", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F11 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F11", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F12 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F12", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F13 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F13", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F14 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F14", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F15 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F15", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F16 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F16", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F17 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F17", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F18 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F18", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F19 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F19", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F2 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F2", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F20 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F20", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F21 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F21", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F22 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F22", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F23 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F23", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F24 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F24", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F3 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F3", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F4 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F4", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F5 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F5", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F6 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F6", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F7 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F7", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F8 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F8", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_F9 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_F9", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_FieldSeparator {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_FieldSeparator", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_GroupSeparator {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_GroupSeparator", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_LineFeed {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_LineFeed", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_None {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_None", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_PageDown {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_PageDown", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_PageUp {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_PageUp", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_Pos1 {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_Pos1", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_RecordSeparator {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_RecordSeparator", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_Space {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_Space", resourceCulture);
            }
        }
        
        public static string S2KWedgeFunctionEnum_Tab {
            get {
                return ResourceManager.GetString("S2KWedgeFunctionEnum_Tab", resourceCulture);
            }
        }
    }
}
