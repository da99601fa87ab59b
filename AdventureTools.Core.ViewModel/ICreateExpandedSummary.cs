using System.Collections.Generic;
using AlviVik.XAMLUtilities;

namespace AdventureTools.Core.ViewModel
{
    /// <summary>
    /// A summary whose list item shows the full block: the header components followed by the body
    /// components, in a host section it prepares itself.
    /// </summary>
    public interface ICreateExpandedSummary : ICreateSummary, IInitializeTextHost
    {
        IEnumerable<object> HeaderSummaryComponents { get; }

        IEnumerable<object> GetBodySummaryComponents(bool useHoldingPenCommand);
    }
}
