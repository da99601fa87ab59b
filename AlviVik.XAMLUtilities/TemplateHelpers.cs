/*
 * Builds panel factories for item templates: a UniformGrid whose columns and rows are set only
 * when given, and a StackPanel with a fixed orientation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlviVik.XAMLUtilities
{
    public static class TemplateHelpers
    {
        public static FrameworkElementFactory Uniform(int? columns = null, int? rows = null)
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(UniformGrid));
            // An omitted count keeps UniformGrid's default of 0, which lets the grid derive it
            // from the number of children.
            if (columns.HasValue) panel.SetValue(UniformGrid.ColumnsProperty, columns.Value);
            if (rows.HasValue) panel.SetValue(UniformGrid.RowsProperty, rows.Value);
            return panel;
        }

        public static FrameworkElementFactory Stack(Orientation orientation)
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, orientation);
            return panel;
        }
    }
}
