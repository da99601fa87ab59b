using System.Windows.Controls;
using System.Windows.Data;

namespace AlviVik.XAMLUtilities
{
    public static class GridHelpers
    {
        /// <summary>
        /// A text column with the given header that shows the value at path.
        /// </summary>
        public static GridViewColumn BasicColumn(string header, string path)
        {
            return new GridViewColumn { Header = header, DisplayMemberBinding = new Binding(path) };
        }
    }
}
