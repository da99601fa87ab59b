using System;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// A named set of styles of the application: the resource dictionary at Source, loaded on
    /// first use. ApplicationBase merges the entry whose ID is its DefaultStyleID.
    /// </summary>
    public class StyleEntry : BaseOwnedObject, IDataItem
    {
        private string _ID;
        public static PropertyUpdatePropertyData IDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(StyleEntry), "ID");
        public string ID
        {
            get { return IDProperty.GetPropertyValue(this, ref _ID); }
            set { IDProperty.UpdatePropertyValue(this, ref _ID, value); }
        }

        private Uri _Source;
        public static PropertyUpdatePropertyData SourceProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(StyleEntry), "Source");
        public Uri Source
        {
            get { return SourceProperty.GetPropertyValue(this, ref _Source); }
            set
            {
                if (SourceProperty.UpdatePropertyValue(this, ref _Source, value))
                    Dictionary = null;
            }
        }

        private ResourceDictionary _Dictionary;
        public static PropertyUpdatePropertyData DictionaryProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(StyleEntry), "Dictionary");
        public ResourceDictionary Dictionary
        {
            get
            {
                if (_Dictionary == null && Source != null)
                    Dictionary = new ResourceDictionary { Source = Source };
                return DictionaryProperty.GetPropertyValue(this, ref _Dictionary);
            }
            set { DictionaryProperty.UpdatePropertyValue(this, ref _Dictionary, value); }
        }

        /// <summary>
        /// Makes the entry's dictionary reachable from the owning application under the entry's ID.
        /// </summary>
        public void AddResourcesToOwner()
        {
            if (Owner is Application application && ID != null && Dictionary != null)
                application.Resources[ID] = Dictionary;
        }
    }
}
