using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Picks a DataTemplate from the dictionary at Source (loaded once), else from the resources in
    /// scope of the container. Keys tried in order: ViewKey(Name, ViewID), ViewKey(ViewID), then
    /// for each type of the item, most derived first, its DataTemplateKey and ViewKey(type name
    /// without the generic arity), and last its interfaces the same way.
    /// </summary>
    public class DictionaryTemplateSelector : DataTemplateSelector
    {
        private ResourceDictionary dictionary;

        public Uri Source { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null) return base.SelectTemplate(item, container);
            if (dictionary == null && Source != null)
                dictionary = new ResourceDictionary { Source = Source };
            var element = container as FrameworkElement;
            foreach (var key in GetKeys(item))
            {
                var template = (dictionary != null && dictionary.Contains(key) ? dictionary[key] : element?.TryFindResource(key)) as DataTemplate;
                if (template != null) return template;
            }
            return base.SelectTemplate(item, container);
        }

        public static IEnumerable<object> GetKeys(object item)
        {
            var viewID = (item as IViewID)?.ViewID;
            if (viewID != null)
            {
                var name = (item as INamedObject)?.Name;
                if (name != null) yield return new ViewKey(name, viewID);
                yield return new ViewKey(viewID);
            }
            for (var type = item.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                yield return new DataTemplateKey(type);
                yield return new ViewKey(GetPlainName(type));
            }
            foreach (var type in item.GetType().GetInterfaces())
            {
                yield return new DataTemplateKey(type);
                yield return new ViewKey(GetPlainName(type));
            }
        }

        private static string GetPlainName(Type type)
        {
            int tick = type.Name.IndexOf('`');
            return tick < 0 ? type.Name : type.Name.Substring(0, tick);
        }
    }
}
