namespace WelvoNia.Rfid.Dallatix.ConfigFiles.Properties
{
    using System;
    
    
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
    public class BixStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BixStrings() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelvoNia.Rfid.Dallatix.ConfigFiles.Properties.BixStrings", typeof(BixStrings).Assembly);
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
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This is the reader configuration in its default
        ///        state. You could use it to read Multi-technology Transponders (not proprietary).
        /// zurückgibt.
        /// </summary>
        public static string Default_ConnectionTypeText {
            get {
                return ResourceManager.GetString("Default_ConnectionTypeText", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This is the reader configuration in its default
        ///        state. You could use it to read Multi-technology Transponders (not proprietary).
        /// zurückgibt.
        /// </summary>
        public static string Default_HelpText {
            get {
                return ResourceManager.GetString("Default_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 0.1.3.0 zurückgibt.
        /// </summary>
        public static string FirmwareVersion {
            get {
                return ResourceManager.GetString("FirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xCx464_LXT110_Multi_Legic_Transparent zurückgibt.
        ///Multi-Legic Transparent  Reader  (LMDXXTWN4)
        ///LXT110</summary>
        public static string TWN4_xCx464_LXT110_Multi_Legic_Transparent_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xCx464_LXT110_Multi_Legic_Transparent.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xCx464_LXT110_Multi_Legic_Transparent zurückgibt.
        ///Multi-Legic Transparent  Reader  (LMDXXTWN4)
        ///LXT110</summary>
        public static string TWN4_xCx464_LXT110_Multi_Legic_Transparent_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xCx464_LXT110_Multi_Legic_Transparent.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This is a transparent communication mode. This means that the complete Legic UID 
        ///as well as the requested Data Block will be sent over CDC (Virtual serial port), using demultiplexing in the header.
        ///Since this reader is HF only, the Protocol is 1 (Classic CDC)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xCx464_LXT110_Multi_Legic_Transparent_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xCx464_LXT110_Multi_Legic_Transparent.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol zurückgibt.
        /// </summary>
        public static string TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol zurückgibt.
        /// </summary>
        public static string TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This is a proprietary LF only configuration, optimized for speed and UID only.
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xCx464_PRS104_Multi_CDC_Simple_Protocol.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xCx464_STD204_Multi_CDC_Standard zurückgibt.
        ///Multi Standard LF/HF  Reader  (LMDXXTWN4)
        ///STD204</summary>
        public static string TWN4_xCx464_STD204_Multi_CDC_Standard_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xCx464_STD204_Multi_CDC_Standard.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xCx464_STD204_Multi_CDC_Standard zurückgibt.
        ///Multi Standard LF/HF  Reader  (LMDXXTWN4)
        ///STD204</summary>
        public static string TWN4_xCx464_STD204_Multi_CDC_Standard_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xCx464_STD204_Multi_CDC_Standard.bix_FriendlyName", resourceCulture);
            }
        }

        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration over CDC. It supports demultiplexing in the header
        ///of the response frame. Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///Since this reader is Mixed-Mode, the Protocol is 3 (CDC)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xCx464_STD204_Multi_CDC_Standard_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xCx464_STD204_Multi_CDC_Standard.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The easiest Multitechnology CDC configuration: Mifare Desfire ISO 14443 protocol, ISO15693 protocol, Legic Prime AM (Serial No.) 
        ///Legic Advant (card serial number and legic UID).      zurückgibt.
        /// </summary>
        public static string TWN4_xCx464_STD204_Multi_CDC_Standard_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xCx464_STD204_Multi_CDC_Standard.bix_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_DMP108_Multi_Keyboard_Dump zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_DMP108_Multi_Keyboard_Dump_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_DMP108_Multi_Keyboard_Dump.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_DMP108_Multi_Keyboard_Dump zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_DMP108_Multi_Keyboard_Dump_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xKx464_DMP108_Multi_Keyboard_Dump.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration over Keyboard emulation. It supports user-defined Dump command
        ///Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_DMP108_Multi_Keyboard_Dump_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_DMP108_Multi_Keyboard_Dump.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration over Keyboard emulation. It supports user-defined Dump command
        ///Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///  zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_DMP108_Multi_Keyboard_Dump_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xKx464_DMP108_Multi_Keyboard_Dump.bix_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STD204_Multi_Keyboard_Standard zurückgibt.
        ///Multi Standard LF/HF  Reader  (LMDXXTWN4)
        ///STD204</summary>
        public static string TWN4_xKx464_STD204_Multi_Keyboard_Standard_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STD204_Multi_Keyboard_Standard.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STD204_Multi_Keyboard_Standard zurückgibt.
        ///Multi Standard LF/HF  Reader  (LMDXXTWN4)
        ///STD204</summary>
        public static string TWN4_xKx464_STD204_Multi_Keyboard_Standard_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STD204_Multi_Keyboard_Standard.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration over Keyboard emulation. It supports demultiplexing in the header
        ///of the response frame. Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_STD204_Multi_Keyboard_Standard_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STD204_Multi_Keyboard_Standard.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The easiest Multitechnology CDC configuration: Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic      zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_STD204_Multi_Keyboard_Standard_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STD204_Multi_Keyboard_Standard.bix_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards zurückgibt.
        ///Multi-Technology Reader</summary>
        public static string TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards zurückgibt.
        ///Multi-Technology Reader</summary>
        public static string TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is the first of 3 keyboard emulation &quot;Family&quot; settings. Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///
        ///It has the greatest security, as it ignores the standard Upgrade and all custom upgrades, but is by default configurable
        ///using a standard Dallatix single technology Config card. This configured setting will be stored in the reader&apos;s flash memory
        ///
        ///You can re-configure the reader singletechnology and back to multiDesfire using any standard Dallatix ST2xx card
        ///
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDC204_Multi_Keyboard_Standard_Accept_Config_Cards.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards zurückgibt.
        ///Multi-Technology Reader</summary>
        public static string TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards zurückgibt.
        ///Multi-Technology Reader</summary>
        public static string TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is the second of 3 keyboard emulation &quot;Family&quot; settings. 
        ///
        ///It has both the standard and all custom upgrades enabled, but it ignores the regular single technology Config cards.
        ///You can always return to transient usage of any Single Technology Config cards, but any upgrade to the Reader 
        ///(such as plain-text Dump commands, custom design or a different operating mode), when requested, may not be able 
        ///to be &quot;unloaded&quot; back to original state ever again, without using your own config cards
        ///
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDU204_Multi_Keyboard_Standard_Accept_Upgrade_Cards.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards zurückgibt.
        ///Multi-Technology Reader</summary>
        public static string TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards zurückgibt.
        ///Multi-Technology Reader</summary>
        public static string TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is the third of 3 keyboard emulation &quot;Family&quot; settings. 
        ///It has both the standard and all custom upgrades, as well as ignore the regular single technology Config cards, enabled.
        ///For custom field providing transient usage of any Single Technology Config cards, which affects any loaded upgrade.
        ///You can always return to transient usage of any Single Technology Config cards, but any upgrade to the Reader 
        ///(such as plain-text Dump commands, custom design or a different operating mode), when requested, may not be able 
        ///to be &quot;unloaded&quot; back to original state ever again, without using your own config cards
        ///
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The easiest transient Multitechnology CDC configuration: Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///Unloadable</summary>
        public static string TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xKx464_STDX204_Multi_Keyboard_Standard_Accept_Config_Upgrade_Cards.bix_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_TRC229_Multi_Tracer zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_TRC229_Multi_Tracer_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_TRC229_Multi_Tracer.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xKx464_TRC229_Multi_Tracer zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_TRC229_Multi_Tracer_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xKx464_TRC229_Multi_Tracer.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration over Keyboard emulation. It supports user-defined READ command
        ///Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic
        ///Since this reader is Mixed-Mode, the Protocol is 3 (Keyboard)
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_TRC229_Multi_Tracer_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xKx464_TRC229_Multi_Tracer.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration over Keyboard emulation. It supports user-defined Read command
        ///Enabled Transponders: Mifare, Desfire, ICode, Legic, LEGIC TyRIS, LF:EM4102, HITAG 1 &amp; 2, LF Temic      zurückgibt.
        /// </summary>
        public static string TWN4_xKx464_TRC229_Multi_Tracer_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xKx464_TRC229_Multi_Tracer.bix_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xPx464_S1SC160_LogOnPlus zurückgibt.
        /// </summary>
        public static string TWN4_xPx464_S1SC160_LogOnPlus_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_LogOnPlus.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xPx464_S1SC160_LogOnPlus zurückgibt.
        /// </summary>
        public static string TWN4_xPx464_S1SC160_LogOnPlus_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_LogOnPlus.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration for the Reader with SAM (Security Access Module).
        ///
        ///SAM Module (XX) Requirements:
        ///Version: 3.00
        ///Guard-List-Support: Y
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xPx464_S1SC160_LogOnPlus_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_LogOnPlus.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firmware:
        ///
        ///SAM Module (XX) Requirements:
        ///Standard SAM, Version: 3.00
        ///Guard-List Support: Y
        ///      zurückgibt.
        /// </summary>
        public static string TWN4_xPx464_S1SC160_LogOnPlus_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_LogOnPlus.bix_ShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard zurückgibt.
        ///NFC Reader with internal SAM (Security Access Module)</summary>
        public static string TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard_bix_ConnectionTypeText {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard.bix_ConnectionTypeText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard zurückgibt.
        ///S1 SC160</summary>
        public static string TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard_bix_FriendlyName {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard.bix_FriendlyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This configuration is a default configuration for the Reader with SAM (Security Access Module).
        ///
        ///SAM Module (XX) Requirements:
        ///Version: 2.80
        ///Guard-List-Support: N
        ///    zurückgibt.
        /// </summary>
        public static string TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard_bix_HelpText {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard.bix_HelpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firmware:
        ///
        ///SAM Module (XX) Requirements:
        ///EAS SAM EAS 1.20, Version: 2.80
        ///Guard-List-Support: N
        ///      zurückgibt.
        /// </summary>
        public static string TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard_bix_ShortDescription {
            get {
                return ResourceManager.GetString("TWN4_xPx464_S1SC160_Multi_CCID_1Slot_Standard.bix_ShortDescription", resourceCulture);
            }
        }
    }
}
