/*
 * Builds a DataObject for the clipboard or a drag in several formats at once. PrepareDataObject
 * always stores the object under a registered custom format. For ICreateSummary objects, it
 * renders the export FlowDocument to RTF and/or plain text as requested. It can also add the raw
 * object under "Object" and a bitmap with a small notice below it. GetExportDocument assembles the
 * summary blocks plus the notice paragraph; with a nonzero width it runs them through
 * PopulateBlocks. That pass recursively copies inherited formatting onto each element, sizes table
 * columns to the width and then clears some of the copied properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.IO;
using System.Windows.Media.Imaging;
using AlviVik.XAMLUtilities;

namespace AlviVik.XAMLUtilities
{
  public static class ObjectExport
  {
    /// <summary>
    /// Format name registered once; PrepareDataObject puts the exported object under it in the
    /// constructor, whatever formats are requested.
    /// </summary>
    public static DataFormat ObjectFormat = DataFormats.GetDataFormat("DragDropItemsControl");

    public static DataObject PrepareDataObject(object exportedObject, double width, IEnumerable<string> formats)
    {
      var ret = new DataObject(ObjectFormat.Name, exportedObject);
      if (exportedObject is ICreateSummary)
      {
        var summary = exportedObject as ICreateSummary;
        // The document is built once and shared by the RTF and text branches.
        var flowDocument = summary.GetExportDocument(new SummaryOptions(SummaryMode.Export), width);

        if (formats.Contains(DataFormats.Rtf))
        {
          using (var sw = new MemoryStream())
          {
            var documentRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
            documentRange.Save(sw, DataFormats.Rtf);

            // Rewinds after Save, since the stream is left at its end and reading from there would
            // give an empty string.
            sw.Position = 0;
            var reader = new StreamReader(sw);

            var rText = reader.ReadToEnd();

            // Every occurrence of the literal "./#" is removed before the text is stored.
            rText = rText.Replace("./#", "");

            ret.SetText(rText, TextDataFormat.Rtf);
          }
        }

        if (formats.Contains(DataFormats.Text))
        {
          using (var sw = new MemoryStream())
          {
            var documentRange = new TextRange(flowDocument.ContentStart, flowDocument.ContentEnd);
            documentRange.Save(sw, DataFormats.Text);

            sw.Position = 0;
            var reader = new StreamReader(sw);

            var rText = reader.ReadToEnd();

            rText = rText.Replace("./#", "");

            ret.SetText(rText, TextDataFormat.Text);
          }
        }
      }

      if (formats.Contains("Object"))
      {
        ret.SetData("Object", exportedObject);
      }

      if (formats.Contains(DataFormats.Bitmap))
      {
        var bitmapVisual = PrintPreviewCommand.BuildStandaloneVisual(exportedObject);

        // The notice is added first and docked to the bottom, so the visual, added last, fills the
        // remaining space.
        var dockPanel = new DockPanel();

        var copyrightTextLabel = new TextBlock() { FontSize = 8, Text = CopyrightText };
        copyrightTextLabel.TextWrapping = TextWrapping.Wrap;
        copyrightTextLabel.Background = System.Windows.Media.Brushes.White;
        DockPanel.SetDock(copyrightTextLabel, Dock.Bottom);

        dockPanel.Children.Add(copyrightTextLabel);
        dockPanel.Children.Add(bitmapVisual);

        // Laid out with the requested width and an unbounded height before rendering, since
        // RenderToBitmap reads the actual size.
        PrintPreviewCommand.PrepareStandaloneVisual(dockPanel, width, Double.PositiveInfinity);

        var bitmap = RenderToBitmap(dockPanel);

        ret.SetImage(bitmap);
      }
      return ret;
    }

    /// <summary>
    /// Notice text that starts with a newline; it is added under the bitmap and as the last
    /// paragraph of every export document.
    /// </summary>
    public static readonly string CopyrightText = "\n© 2010 Example Games LLC, "
      + "a subsidiary of Sample Holdings, Inc. All rights reserved. This formatted statistics block has been generated "
      + "using the D&D Adventure Tools.";

    public static FlowDocument GetExportDocument(this ICreateSummary exportedObject, SummaryOptions options, double width)
    {
      var summary = exportedObject.CreateSummary(options);

      var ret = new FlowDocument();

      var copyrightParagraph = new Paragraph(new Run(CopyrightText).SetFontSize(8)).SetWrapInTable(true);

      // A width of zero skips PopulateBlocks and adds the summary block and notice as they are.
      // Any other width sends the summary blocks and the notice through PopulateBlocks.
      if (width == 0)
      {
        ret.Blocks.Add(exportedObject.GetSummaryBlock(options));
        ret.Blocks.Add(copyrightParagraph);
      }
      else
      {
        var tableCell = new TableCell();
        var table = new Table() { Columns = { new TableColumn { Width = new GridLength(width, GridUnitType.Pixel) } } };
        var trg = new TableRowGroup();
        table.RowGroups.Add(trg);
        trg.Rows.Add(new TableRow() { Cells = { tableCell } });

        PopulateBlocks(ret.Blocks, ListHelpers.Concat(summary, new Block[] { copyrightParagraph }), width);
      }

      return ret;
    }

    /// <summary>
    /// For each element it skips invisible blocks, copies the parent's formatting onto it, and
    /// recurses by kind. It then clears Foreground, FontWeight, FontSize and, for non-paragraphs,
    /// TextAlignment. The clearing happens after the recursion, so children have already copied
    /// these values. A null blockCollection walks the contents without adding them anywhere.
    /// </summary>
    private static void PopulateBlocks(BlockCollection blockCollection, IEnumerable summaries, double width)
    {
      foreach (TextElement o in summaries)
      {
        var block = o as Block;

        if (block != null && !block.GetIsVisible()) continue;

        var parent = o.Parent as TextElement;
        if (parent != null)
          PushBrokenProperties(o, parent);

        if (o is Table)
        {
          var table = o as Table;
          table.CellSpacing = 0;
          // One column per cell of the widest row, each width/count pixels. For example, width 300
          // with rows of 2 and 3 cells gives three 100-pixel columns.
          var count = table.RowGroups.SelectMany(trg => trg.Rows, (trg, tr) => tr.Cells.Count).Max();

          for (int j = 0; j < count; j++)
          {
            var column = new TableColumn();
            column.Width = new GridLength(width / count, GridUnitType.Pixel);
            table.Columns.Add(column);
          }

          if (blockCollection != null)
            blockCollection.Add(o as Table);

          PopulateBlocks(null, table.RowGroups, width);
        }
        else if (o is Paragraph)
        {
          var par = o as Paragraph;


          if (blockCollection != null)
          {
            // Paragraphs marked for wrapping go into a one-cell table of the full width, whose
            // cell takes the paragraph's background for both fill and border.
            if (par.GetWrapInTable())
            {
              var frame = new Table { RowGroups = { new TableRowGroup() }, Columns = { new TableColumn { Width = new GridLength(width) } } };
              var tc = new TableCell(par);
              tc.Background = par.Background;
              tc.BorderBrush = par.Background;
              var row = new TableRow() { Cells = { tc } };
              frame.RowGroups[0].Rows.Add(row);

              blockCollection.Add(frame);
            }
            else
              blockCollection.Add(par);
          }

          // Horizontal padding becomes margin; vertical margin is zeroed.
          par.Margin = new Thickness(par.Padding.Left, 0, par.Padding.Right, 0);

          foreach (var inline in par.Inlines)
          {
            PushBrokenProperties(inline, par);
            // The paragraph's size is written onto each inline because the paragraph's own
            // FontSize is cleared further down.
            inline.SetFontSize(par.FontSize);
          }
        }
        else if (o is TableRowGroup)
        {
          PopulateBlocks(null, (o as TableRowGroup).Rows, width);
        }
        else if (o is TableRow)
        {
          PopulateBlocks(null, (o as TableRow).Cells, width);
        }
        else if (o is TableCell)
        {
          // Blocks are copied with ToArray so the loop does not run over the collection it adds
          // to.
          PopulateBlocks((o as TableCell).Blocks, (o as TableCell).Blocks.ToArray(), width);
        }
        else if (o is Section)
        {
          // A section's blocks are walked against the caller's collection rather than the
          // section's own.
          PopulateBlocks(blockCollection, (o as Section).Blocks.ToArray(), width);
        }

        o.Foreground = null;
        o.ClearValue(TextElement.FontWeightProperty);
        o.ClearValue(TextElement.FontSizeProperty);

        if (!(o is Paragraph))
          o.ClearValue(Block.TextAlignmentProperty);
      }
    }

    /// <summary>
    /// Copies background (for non-inlines, when unset), foreground, capitals, font weight (except
    /// on Bold), font size and alignment from the parent, unless set locally or by a style. Padding
    /// is always summed: for example, a left padding of 3 under a parent's 5 becomes 8.
    /// </summary>
    private static void PushBrokenProperties(TextElement summary, TextElement parent)
    {
      if (!(summary is Inline) && summary.Background == null && parent.Background != null)
        summary.Background = parent.Background;
      if (!summary.IsLocallyDeclared(TextElement.ForegroundProperty))
        summary.Foreground = parent.Foreground;
      if (!summary.IsLocallyDeclared(Typography.CapitalsProperty))
        Typography.SetCapitals(summary, Typography.GetCapitals(parent));
      if (!(summary is Bold) && !summary.IsLocallyDeclared(TextElement.FontWeightProperty))
        summary.FontWeight = parent.FontWeight;
      if (!summary.IsLocallyDeclared(TextElement.FontSizeProperty))
        summary.FontSize = parent.FontSize;
      if (!summary.IsLocallyDeclared(Block.TextAlignmentProperty))
        summary.SetValue(Block.TextAlignmentProperty, parent.GetValue(Block.TextAlignmentProperty));

      var pad = (Thickness)(summary.GetValue(Block.PaddingProperty));
      var parentPad = (Thickness)(parent.GetValue(Block.PaddingProperty));
      summary.SetValue(Block.PaddingProperty, new Thickness(pad.Left + parentPad.Left, pad.Top + parentPad.Top, pad.Right + parentPad.Right, pad.Bottom + parentPad.Bottom));
    }

    private static bool IsLocallyDeclared(this TextElement summary, DependencyProperty property)
    {
      var valueSource = DependencyPropertyHelper.GetValueSource(summary, property);
      // Inherited and default values count as not declared, so only local or style values block
      // the copy.
      return valueSource.BaseValueSource == BaseValueSource.Local || valueSource.BaseValueSource == BaseValueSource.Style;
    }

    public static BitmapSource RenderToBitmap(FrameworkElement target)
    {
      // The size is cut to whole pixels from the last layout, so 200.7 becomes 200; the bitmap is
      // 96 DPI Pbgra32.
      var w = (int)target.ActualWidth;
      var h = (int)target.ActualHeight;
      var bounds = VisualTreeHelper.GetDescendantBounds(target);

      var bitmap = new RenderTargetBitmap(w, h, 96, 96, PixelFormats.Pbgra32);
      var visual = new DrawingVisual();

      using (var dc = visual.RenderOpen())
      {
        var vb = new VisualBrush(target);
        // Drawn at the origin with the descendants' bounds size; anything beyond w by h is
        // clipped.
        dc.DrawRectangle(vb, null, new Rect(new Point(), bounds.Size));
      }

      bitmap.Render(visual);

      return bitmap;
    }
  }
}
