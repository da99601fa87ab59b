using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    /// <summary>
    /// TextSummary helpers for the core model types.
    /// </summary>
    public static class TextSummaryHelpers
    {
        /// <summary>
        /// The calculated value in the given format, after a bold header when one is given. The
        /// summary listens to the number, so a new value rebuilds it.
        /// </summary>
        public static Inline CalculatedNumberSummary(this TextSummary summary, string header, string format, CalculatedNumber number)
        {
            summary.ListenTo(number);
            Inline value = number.CalculatedValue.ToStringSafe(format).ToRun();
            return header == null ? value : FormattingHelpers.Header(header, value);
        }

        /// <summary>
        /// A text block holding the summary; it can be dragged, carrying the summary's model.
        /// </summary>
        public static TextBlock CreateDraggableSummaryTextBlock(this TextSummary summary)
        {
            var block = new TextBlock(summary.GetSummary()) { DataContext = summary.Model };
            DragAndDrop.SetAllowedDragEffects(block, DragDropEffects.Copy);
            return block;
        }
    }
}
