/*
 * Caches one settings object per settings type, found by reading that type's static Default
 * property through reflection. A null type selects the library's own Settings class.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;

using AlviVik.XAMLUtilities.Properties;


namespace AlviVik.XAMLUtilities
{
    public static class SettingsPool
    {
        private static Dictionary<Type, ApplicationSettingsBase> settings = new Dictionary<Type, ApplicationSettingsBase>();

        public static ApplicationSettingsBase GetSettings(Type settingsType)
        {
            if (settingsType == null) settingsType = typeof(Settings);
            ApplicationSettingsBase settings;
            if (!SettingsPool.settings.TryGetValue(settingsType, out settings))
            {
                PropertyInfo property = settingsType.GetProperty("Default", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
                // A Default value that is not an ApplicationSettingsBase comes back null, and that
                // null is cached too.
                settings = property.GetValue(null, null) as ApplicationSettingsBase;
                SettingsPool.settings[settingsType] = settings;
            }
            return settings;
        }
    }
}
