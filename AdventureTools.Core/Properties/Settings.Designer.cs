namespace AdventureTools.Core.Properties {
    using AlviVik.XAMLUtilities;
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseLargeFonts {
            get {
                return ((bool)(this["UseLargeFonts"]));
            }
            set {
                this["UseLargeFonts"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("11pt")]
        public string FontSize_LargeHeader {
            get {
                return ((string)(this["FontSize_LargeHeader"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10pt")]
        public string FontSize_LargeBody {
            get {
                return ((string)(this["FontSize_LargeBody"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10pt")]
        public string FontSize_SmallHeader {
            get {
                return ((string)(this["FontSize_SmallHeader"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9pt")]
        public string FontSize_SmallBody {
            get {
                return ((string)(this["FontSize_SmallBody"]));
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("11pt")]
        public string FontSize_CurrentHeader {
            get {
                return ((string)(this["FontSize_CurrentHeader"]));
            }
            set {
                this["FontSize_CurrentHeader"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10pt")]
        public string FontSize_CurrentBody {
            get {
                return ((string)(this["FontSize_CurrentBody"]));
            }
            set {
                this["FontSize_CurrentBody"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowGeneralInformation {
            get {
                return ((bool)(this["ShowGeneralInformation"]));
            }
            set {
                this["ShowGeneralInformation"] = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Fade {
            get {
                return ((double)(this["Fade"]));
            }
            set {
                this["Fade"] = value;
            }
        }

        public Settings() {
            this.PropertyChanged += Settings_PropertyChanged;
        }

        private static void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var s = sender as Settings;
            if (e.PropertyName == "UseLargeFonts")
            {
                if (s.UseLargeFonts)
                {
                    s.FontSize_CurrentBody = s.FontSize_LargeBody;
                    s.FontSize_CurrentHeader = s.FontSize_LargeHeader;
                }
                else
                {
                    s.FontSize_CurrentBody = s.FontSize_SmallBody;
                    s.FontSize_CurrentHeader = s.FontSize_SmallHeader;
                }
            }
        }

        public double GetBodyFontSize(SummaryOptions options)
        {
            if (options.SummaryMode == SummaryMode.Smaller)
                return NumberHelpers.ParseFontSize(FontSize_CurrentBody);
            else
                return 12;
        }

        public double GetHeaderFontSize(SummaryOptions options)
        {
            if (options.SummaryMode == SummaryMode.Smaller)
                return NumberHelpers.ParseFontSize(FontSize_CurrentHeader);
            else
                return 14;
        }
    }
}
