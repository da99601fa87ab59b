using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Gives every container the style found under Key in the resources in scope of the container.
    /// </summary>
    public class ByKeyStyleSelector : StyleSelector
    {
        public ByKeyStyleSelector(object key)
        {
            Key = key;
        }

        public object Key { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            return element?.TryFindResource(Key) as Style ?? base.SelectStyle(item, container);
        }
    }
}
