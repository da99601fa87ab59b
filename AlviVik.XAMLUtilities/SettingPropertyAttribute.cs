/*
 * Each setting is stored as one string entry, the key, a tab and the value converted to an
 * invariant string through its TypeDescriptor converter. A weak table records per owner which
 * properties were already read, so its entries go away with their owners. Updating marks the
 * property as read and replaces its entry, and invalidating removes the mark so the next read
 * loads the saved value again.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlviVik.XAMLUtilities.Properties;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Keeps the property in the user settings under "&lt;SettingName&gt;.&lt;Property&gt;" of its
	/// ISettingsObject owner: the saved value is read once per owner (again after an invalidate)
	/// and every change is saved. Without a SettingName the property behaves normally.
	/// </summary>
	public class SettingPropertyAttribute : PropertyStorageAttribute
	{
		public SettingPropertyAttribute()
		{
			// Lower than NameObject's -500 and OwnedObject's -400, so this store runs before them.
			Priority = -900;
		}

		public override bool ImplementsGet { get { return true; } }

		/// <summary>
		/// Properties of each owner already read from the settings.
		/// </summary>
		private static ConditionalWeakTable<object, HashSet<string>> loaded = new ConditionalWeakTable<object, HashSet<string>>();

		private string GetKey(object owner)
		{
			var settingsObject = owner as ISettingsObject;
			if (settingsObject == null || string.IsNullOrEmpty(settingsObject.SettingName))
				return null;
			// For example SettingName "Main" and property "Width" give the key "Main.Width".
			return settingsObject.SettingName + "." + DeclaringPropertyName;
		}

		public override bool GetPropertyValue<TValueType>(object owner, IDataSource dataSource, ref TValueType value)
		{
			string key = GetKey(owner);
			// Add returns false once the property is marked, so the saved value is read only on
			// the first get; the mark is set before the search, so a missing entry is not searched
			// for again.
			if (key == null || !loaded.GetOrCreateValue(owner).Add(DeclaringPropertyName))
				return false;
			StringCollection entries = Settings.Default.PropertySettings;
			if (entries == null)
				return false;
			foreach (string entry in entries)
			{
				// Requiring the tab right after the key keeps "Main.Width" from matching an entry
				// of "Main.WidthMax".
				if (entry.Length > key.Length && entry[key.Length] == '\t' && entry.StartsWith(key))
				{
					// Uses the same invariant converter as UpdatePropertyValue, so a saved value
					// converts back to the same value.
					var stored = (TValueType)TypeDescriptor.GetConverter(typeof(TValueType)).ConvertFromInvariantString(entry.Substring(key.Length + 1));
					value = stored;
					return true;
				}
			}
			return false;
		}

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			string key = GetKey(owner);
			if (key == null)
				return;
			// Marking the property keeps a later get from overwriting the value just set with the
			// old saved one.
			loaded.GetOrCreateValue(owner).Add(DeclaringPropertyName);
			StringCollection entries = Settings.Default.PropertySettings ?? new StringCollection();
			string entry = key + "\t" + TypeDescriptor.GetConverter(typeof(TValueType)).ConvertToInvariantString(value);
			// An identical entry means the value is already saved, so nothing is written.
			if (entries.Contains(entry))
				return;
			// Removing from the end keeps the remaining indexes valid while every older entry of
			// the key is dropped.
			for (int i = entries.Count - 1; i >= 0; i--)
				if (entries[i].StartsWith(key + "\t"))
					entries.RemoveAt(i);
			entries.Add(entry);
			// Assigning back is needed when the collection was newly created.
			Settings.Default.PropertySettings = entries;
			Settings.Default.Save();
		}

		public override void InvalidateProperty(object owner, IDataSource dataSource, object args)
		{
			HashSet<string> properties;
			if (loaded.TryGetValue(owner, out properties))
				properties.Remove(DeclaringPropertyName);
		}
	}
}
