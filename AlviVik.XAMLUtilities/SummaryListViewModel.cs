/*
 * A list view model that renders itself as summary document blocks. CreateSummary yields an
 * optional header block, then either one block for the whole list when the model is an
 * IObservableList, or one block per item that can summarize itself. InitializeHost prepares the
 * section that hosts these blocks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities
{
  public class SummaryListViewModel : ListViewModel, ICreateSummary, IInitializeTextHost
  {
    public SummaryListViewModel(string name, System.Collections.IEnumerable list) : base(name, list) { }
    public SummaryListViewModel(System.Collections.IEnumerable items) : base(items) { }
    public ICreateSummary SummaryHeader 
    { 
      get { return SummaryHeaderProperty.GetPropertyValue<ICreateSummary>(this, ref _SummaryHeader); } 
      set{SummaryHeaderProperty.UpdatePropertyValue<ICreateSummary>(this, ref _SummaryHeader, value);} 
    }
    public static PropertyUpdatePropertyData SummaryHeaderProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(SummaryListViewModel), "SummaryHeader"); private ICreateSummary _SummaryHeader;

    /// <summary>
    /// As an iterator, this runs only when the caller enumerates the result, so the blocks reflect
    /// the model at that time.
    /// </summary>
    public IEnumerable<Block> CreateSummary(SummaryOptions options)
    {
      if (SummaryHeader != null)
      {
        yield return FormattingHelpers.GetSummaryBlock(SummaryHeader, options);
      }


      System.Collections.IEnumerable items = Model as System.Collections.IEnumerable;
      IObservableList o_list = Model as IObservableList;
      // An observable list takes priority over a plain enumerable. The list view is preferred when
      // it is an IObservableList; otherwise the model is used.
      if (o_list != null)
      {
        yield return TransformedListHelpers.GetSummaryBlock(ListView as IObservableList ?? o_list, options);
      }

      else if (items != null)
      {
        // Items that do not implement ICreateSummary are skipped; the foreach casts each block to
        // Section.
        foreach (Section c in from c in items.OfType<ICreateSummary>() select FormattingHelpers.GetSummaryBlock(c, options))
        {
          yield return c;
        }
      }
    }

    public Section InitializeHost(Section host, SummaryOptions options)
    {
      // The section is hidden when the list view has no items, and its content is wrapped in a
      // table. The path starts at this list, the DataContext of the host section.
      FormattingHelpers.BindIsVisible(host, null, "ListView.Count");
      FormattingHelpers.SetWrapInTable(host, true);
      // The same host section is returned, not a copy.
      return host;
    }
  }
}
