/*
 * Holds one column's name and width, with both properties reading and writing their backing fields
 * through static PropertyUpdatePropertyData entries looked up by type and property name;
 * SettingName is a plain auto-property outside that mechanism.
 */
using System.Windows;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// One column of a GridSplitterView; its Width (star-sized by default) is kept in the settings.
    /// </summary>
    public class GridColumnView : BaseOwnedObject<GridSplitterView>, ISettingsObject, INamedObject
    {
        private string _Name;
        public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridColumnView), "Name");
        public string Name
        {
            get { return NameProperty.GetPropertyValue(this, ref _Name); }
            set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
        }

        public string SettingName { get; set; }

        /// <summary>
        /// A fresh column starts at 1*, an equal share of the remaining space beside other 1*
        /// columns.
        /// </summary>
        private GridLength _Width = new GridLength(1, GridUnitType.Star);
        public static PropertyUpdatePropertyData WidthProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridColumnView), "Width");
        /// <summary>
        /// Of the three properties, only Width carries SettingProperty.
        /// </summary>
        [SettingProperty]
        public GridLength Width
        {
            get { return WidthProperty.GetPropertyValue(this, ref _Width); }
            set { WidthProperty.UpdatePropertyValue(this, ref _Width, value); }
        }
    }
}
