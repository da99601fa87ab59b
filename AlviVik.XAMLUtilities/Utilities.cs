using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Tree and layout helpers for drag and drop.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// The element itself or its nearest ancestor of the given type, or null. Content elements
        /// (e.g. sections of a summary) have no visual parent, so their logical parent is used.
        /// </summary>
        public static DependencyObject FindAncestor(Type ancestorType, DependencyObject element)
        {
            while (element != null && !ancestorType.IsInstanceOfType(element))
            {
                element = element is Visual || element is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }
            return element;
        }

        /// <summary>
        /// Whether the items of the control are laid out top to bottom; true unless its items panel
        /// is a horizontal stack or wrap panel. Null without a control.
        /// </summary>
        public static bool? HasVerticalOrientation(ItemsControl itemsControl)
        {
            if (itemsControl == null) return null;
            var panel = FindItemsHost(itemsControl);
            if (panel is StackPanel stack) return stack.Orientation == Orientation.Vertical;
            if (panel is VirtualizingStackPanel virtualizing) return virtualizing.Orientation == Orientation.Vertical;
            if (panel is WrapPanel wrap) return wrap.Orientation == Orientation.Vertical;
            return true;
        }

        private static Panel FindItemsHost(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is Panel panel && panel.IsItemsHost) return panel;
                if (!(child is ItemsControl) && FindItemsHost(child) is Panel found) return found;
            }
            return null;
        }

        /// <summary>
        /// Whether the point lies in the top half (vertical lists) or left half of the element.
        /// </summary>
        public static bool IsInFirstHalf(FrameworkElement container, Point point, bool hasVerticalOrientation)
        {
            return hasVerticalOrientation ? point.Y < container.ActualHeight / 2 : point.X < container.ActualWidth / 2;
        }
    }
}
