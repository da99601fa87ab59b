/*
 * Holds one named grouping choice: a list of WPF GroupDescriptions to apply together, a Descending
 * flag, and an optional priority list of names that GetPriority turns into sort keys. Each
 * property stores its value through a static PropertyUpdatePropertyData looked up by type and
 * property name, so those name strings must match the properties. The constructors fill the lists
 * through the getters. One takes ready GroupDescriptions with an optional priority list; the other
 * takes property names, each of which becomes a PropertyGroupDescription.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
    public class GroupDescriptionSelection : NotifyPropertyChangedBase
    {
        private List<string> _GroupOrderPriority;
        /// <summary>
        /// [Lazy] sits on this property and on GroupDescriptions. The constructors call AddRange on
        /// both getters with no null check, so they rely on the getters returning a list.
        /// </summary>
        [Lazy]
        public List<string> GroupOrderPriority
        {
            get { return GroupOrderPriorityProperty.GetPropertyValue(this, ref _GroupOrderPriority); }
            set { GroupOrderPriorityProperty.UpdatePropertyValue(this, ref _GroupOrderPriority, value); }
        }

        public static PropertyUpdatePropertyData GroupOrderPriorityProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupDescriptionSelection), "GroupOrderPriority");

        /// <summary>
        /// A name not in GroupOrderPriority comes back unchanged. A listed name becomes a run of
        /// 'a' as long as its index; for example, index 2 gives "aa". Earlier entries therefore
        /// give shorter runs, which order before later ones in an ordinal comparison.
        /// </summary>
        public string GetPriority(string name)
        {
            int index = GroupOrderPriority.IndexOf(name);
            if (index == -1) return name;

            System.Text.StringBuilder str = new System.Text.StringBuilder();
            for (; index > 0; index--) str.Append("a");
            return str.ToString();
        }


        private string _Name;
        public string Name
        {
            get { return NameProperty.GetPropertyValue(this, ref _Name); }
            set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
        }
        public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupDescriptionSelection), "Name");

        private bool _Descending;
        public bool Descending
        {
            get { return DescendingProperty.GetPropertyValue(this, ref _Descending); }
            set { DescendingProperty.UpdatePropertyValue(this, ref _Descending, value); }
        }
        public static PropertyUpdatePropertyData DescendingProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupDescriptionSelection), "Descending");

        private ObservableList<GroupDescription> _GroupDescriptions;
        [Lazy]
        public ObservableList<GroupDescription> GroupDescriptions
        {
            get { return GroupDescriptionsProperty.GetPropertyValue(this, ref _GroupDescriptions); }
            set { GroupDescriptionsProperty.UpdatePropertyValue(this, ref _GroupDescriptions, value); }
        }
        public static PropertyUpdatePropertyData GroupDescriptionsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GroupDescriptionSelection), "GroupDescriptions");

        public GroupDescriptionSelection(string name = null, IEnumerable<string> priority = null, params GroupDescription[] descs)
        {
            Name = name;
            GroupDescriptions.AddRange(descs);
            if (priority != null)
                GroupOrderPriority.AddRange(priority);
        }
        public GroupDescriptionSelection(string name = null, params GroupDescription[] descs)
            : this(name, null, descs)
        {
        }

        /// <summary>
        /// Grouping only: each string becomes a PropertyGroupDescription on that property, and
        /// GroupOrderPriority is not filled.
        /// </summary>
        public GroupDescriptionSelection(string name = null, params string[] props)
        {
            Name = name;

            foreach (string prop in props)
                GroupDescriptions.Add(new PropertyGroupDescription(prop));
        }
    }
}
