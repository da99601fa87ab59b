/*
 * Per-user settings of this library on ApplicationSettingsBase: each property reads and writes its
 * value through the settings indexer by name, and Save persists them.
 */
namespace AlviVik.XAMLUtilities.Properties {
    /// <summary>
    /// User settings of this library, saved per user like the application's own settings.
    /// </summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is serialized;
        /// Default always returns this one shared instance.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection HiddenInfoPopups {
            get {
                // No default value is declared, so this is null until a collection has been
                // assigned.
                return ((global::System.Collections.Specialized.StringCollection)(this["HiddenInfoPopups"]));
            }
            set {
                this["HiddenInfoPopups"] = value;
            }
        }

        /// <summary>
        /// Values of properties marked [SettingProperty], one "key&#9;value" entry each.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::System.Collections.Specialized.StringCollection PropertySettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["PropertySettings"]));
            }
            set {
                this["PropertySettings"] = value;
            }
        }
    }
}
