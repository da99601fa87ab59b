/*
 * Options for summary creation: a mode plus header and body flags that default to true, while
 * ShowDragHints defaults to false.
 */
using System;

namespace AlviVik.XAMLUtilities
{
  public class SummaryOptions
  {
    public SummaryOptions(SummaryMode mode)
    {
      this.SummaryMode = mode;
      IncludeHeader = true;
      IncludeBody = true;
    }

    public SummaryOptions() : this(SummaryMode.Summary) { }
    public Boolean IncludeHeader { get; set; }
    public Boolean IncludeBody { get; set; }
    public Boolean ShowDragHints { get; set; }
    public SummaryMode SummaryMode { get; set; }
  }
}
