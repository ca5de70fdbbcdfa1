/*
 * Exposes the application's configuration values through an ApplicationSettingsBase subclass
 * reached by one shared instance. Each property reads or writes the base class's string-keyed
 * indexer and casts the stored object to the property's type. Application-scoped properties have
 * only getters. User-scoped properties also have setters, which change the in-memory value that
 * the base class persists per user when saved. Any property not found in the config file falls
 * back to the value in its DefaultSettingValue attribute, converted to the property's type.
 */
using System.Configuration;

namespace Raldavan.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// Built once when the class is first used, and wrapped by
        /// ApplicationSettingsBase.Synchronized so that threads sharing Default have their access
        /// to the settings synchronized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Callers reach settings through this instance rather than constructing Settings
        /// themselves, so every caller sees the same loaded and changed values.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_CHROME_EXTENSION_ID")]
        [ApplicationScopedSetting]
        public string TalkToChromeExtensionId {
            get {
                // The indexer key must equal the property name, because the base class builds its
                // settings from the properties by name. A mismatched key would not find this
                // setting.
                return ((string)(this["TalkToChromeExtensionId"]));
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Talk.to (Beta)")]
        [ApplicationScopedSetting]
        public string AppName {
            get {
                return ((string)(this["AppName"]));
            }
        }
        /// <summary>
        /// The returned string contains the literal token ##BUILD_TYPE##. The getter returns it
        /// unchanged, so any substitution is left to whoever reads it.
        /// </summary>
        [ApplicationScopedSetting]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://updates.example/desktop/UpdateVersion.xml?buildType=##BUILD_TYPE##")]
        public string UpdateUrl {
            get {
                return ((string)(this["UpdateUrl"]));
            }
        }
        /// <summary>
        /// The attribute string "True" is converted to a bool, so the property reads true until a
        /// user value is stored.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [UserScopedSetting]
        public bool ShowBalloonOnWindowClosed {
            get {
                return ((bool)(this["ShowBalloonOnWindowClosed"]));
            }
            set {
                // Assigning changes only the in-memory value. It lasts beyond this run only if the
                // settings are saved.
                this["ShowBalloonOnWindowClosed"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [UserScopedSetting]
        public bool WasMaximizedOnFirstStartUp {
            get {
                return ((bool)(this["WasMaximizedOnFirstStartUp"]));
            }
            set {
                this["WasMaximizedOnFirstStartUp"] = value;
            }
        }
        /// <summary>
        /// The default of -1 is returned for this and the other LastKnown values until each is
        /// explicitly set. Code reading them sees -1 on a fresh user configuration.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [UserScopedSetting]
        public int LastKnownRight {
            get {
                return ((int)(this["LastKnownRight"]));
            }
            set {
                this["LastKnownRight"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [UserScopedSetting]
        public int LastKnownBottom {
            get {
                return ((int)(this["LastKnownBottom"]));
            }
            set {
                this["LastKnownBottom"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [UserScopedSetting]
        public int LastKnownLeft {
            get {
                return ((int)(this["LastKnownLeft"]));
            }
            set {
                this["LastKnownLeft"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [UserScopedSetting]
        public int LastKnownTop {
            get {
                return ((int)(this["LastKnownTop"]));
            }
            set {
                this["LastKnownTop"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [UserScopedSetting]
        public int LastKnownHeight {
            get {
                return ((int)(this["LastKnownHeight"]));
            }
            set {
                this["LastKnownHeight"] = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        [UserScopedSetting]
        public int LastKnownWidth {
            get {
                return ((int)(this["LastKnownWidth"]));
            }
            set {
                this["LastKnownWidth"] = value;
            }
        }
        /// <summary>
        /// Defaults to true, so a fresh user configuration reads true until false is set and saved.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        [UserScopedSetting]
        public bool UpgradeRequired {
            get {
                return ((bool)(this["UpgradeRequired"]));
            }
            set {
                this["UpgradeRequired"] = value;
            }
        }
        /// <summary>
        /// Application-scoped and read-only at runtime. Like UpdateUrl, it keeps the ##BUILD_TYPE##
        /// token as written.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://updates.example/desktop/update/desktop/##BUILD_TYPE##/")]
        public string AppUpdateUrl {
            get {
                return ((string)(this["AppUpdateUrl"]));
            }
        }
    }
}
